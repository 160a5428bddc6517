/*
 * Lists the kinds of haptic feedback the platform service accepts: success, warning, error or
 * selection.
 */
namespace PrilaVik.Mobile.Core.Services.Interfaces
{
    public enum HapticType
    {
        Success,
        Warning,
        Error,
        Selection
    }
}
