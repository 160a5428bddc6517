namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// A service of a category; WebDescription is HTML.
    /// </summary>
    public class ServiceDto
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public string WebDescription { get; set; }
    }
}
