namespace PrilaVik.Mobile.API.Models.ContentManagement.Widgets
{
    /// <summary>
    /// A block of a page; Id is unique within the page and Type names the subclass.
    /// </summary>
    public abstract class Widget
    {
        public string Id { get; set; }

        public PageWidgetType Type { get; set; }
    }
}
