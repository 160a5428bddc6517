namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// An entry of a server catalogue (date ranges, authentication types); Title is a
    /// localization key.
    /// </summary>
    public class CatalogTypeDto
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }
}
