/*
 * Reports facts about the running device: form factor, platform, screen size and orientation,
 * camera presence, and app version and name. It also offers an OS version check by major and minor
 * number.
 */
namespace PrilaVik.Mobile.Core.Services.Interfaces
{
    public interface IDeviceService
    {
        bool IsTablet { get; }

        bool IsPhone { get; }

        bool IsDesktop { get; }

        bool IsIOS { get; }

        bool IsAndroid { get; }

        bool IsWindows { get; }

        bool IsWinPhone { get; }

        float ScreenWidth { get; }

        float ScreenHeight { get; }

        bool IsLandscape { get; }

        bool HasCamera { get; }

        string CurrentVersion { get; }

        string ApplicationName { get; }

        bool IsRunningOSVersionOrGreater(int majorVersion, int minorVersion);
    }
}
