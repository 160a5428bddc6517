namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// A service category; its Id is the Type that ServiceQueryParameters filters by.
    /// </summary>
    public class CategoryDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? Level { get; set; }
    }
}
