namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// A language the app offers; LanguageCode is the locale the I18N texts are loaded for.
    /// </summary>
    public class Language
    {
        public string Id { get; set; }
        public string LanguageCode { get; set; }
        public string CultureCode { get; set; }
        public string Description { get; set; }
        public bool IsDefault { get; set; }
        public bool IsLive { get; set; }
        public bool IsSelected { get; set; }
    }
}
