namespace PrilaVik.Mobile.API.Models.ContentManagement.Pages
{
    /// <summary>
    /// What the page is; Title is a localization key.
    /// </summary>
    public class PageInformation
    {
        public string Title { get; set; }

        public PageType Type { get; set; }
    }
}
