namespace PrilaVik.Mobile.Core.Services.Interfaces.Enums
{
    /// <summary>
    /// Renaming this lowercase member also changes its ToString text.
    /// </summary>
    public enum TrackingAction
    {
        // Performed an action upon a screen item
        button_press
    }
}
