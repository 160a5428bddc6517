/*
 * Names the target of the platform service's GoTo: the app's settings or the location settings.
 */
namespace PrilaVik.Mobile.Core.Services.Interfaces
{
    public enum AppGoToOptions
    {
        Settings,
        LocationSettings
    }
}
