namespace PrilaVik.Mobile.Core.Services.Interfaces.Enums
{
    /// <summary>
    /// Renaming this lowercase member also changes its ToString text.
    /// </summary>
    public enum TrackingCategory
    {
        // Clicked on something pertaining to "UI"
        ui_action
    }
}
