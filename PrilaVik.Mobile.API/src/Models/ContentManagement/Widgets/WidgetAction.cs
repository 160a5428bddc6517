namespace PrilaVik.Mobile.API.Models.ContentManagement.Widgets
{
    /// <summary>
    /// One item of an ActionsWidget. Title is a localization key and Icon an image name. For
    /// ActionType.Navigate, Target is the class name of the view model to open, such as
    /// "CardViewModel"; SignOut needs no Target.
    /// </summary>
    public class WidgetAction
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public ActionType Type { get; set; }

        public string Target { get; set; }
    }
}
