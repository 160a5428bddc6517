namespace PrilaVik.Mobile.API.Models.ContentManagement.Widgets
{
    /// <summary>
    /// What tapping a WidgetAction does.
    /// </summary>
    public enum ActionType
    {
        Navigate,
        SignOut
    }
}
