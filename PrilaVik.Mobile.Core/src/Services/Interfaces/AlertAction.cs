/*
 * Names the button chosen in an alert, as returned by the platform service's DisplayAlertAsync.
 */
namespace PrilaVik.Mobile.Core.Services.Interfaces
{
    public enum AlertAction
    {
        Ok,
        Cancel
    }
}
