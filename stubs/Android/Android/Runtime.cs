// Stands in for Mono.Android's Android.Runtime, Android.OS, Android.Util and Android.Resource types
// that the app uses.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    /// <summary>
    /// Gives a class its Java name; the stand-in has no Java side, so the name is only kept.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace Android.OS
{
    /// <summary>
    /// Saved state; the device never kills an activity, so no state is ever saved.
    /// </summary>
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public interface IBinder
    {
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// The Android release of the stand-in device.
            /// </summary>
            public static readonly string Release = "10";
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}

namespace Android.Util
{
    /// <summary>
    /// The attributes of a view's element in a layout file.
    /// </summary>
    public interface IAttributeSet
    {
        /// <summary>
        /// The value of the attribute with this local name (any namespace when namespaceURI is null),
        /// or null.
        /// </summary>
        string GetAttributeValue(string namespaceURI, string name);
    }

    /// <summary>
    /// The size of the device screen; the stand-in device has a 1080 by 1920 pixel screen at 420 dpi.
    /// </summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels = 1080;
        public int HeightPixels = 1920;
        public float Density = 2.625f;
    }

    /// <summary>
    /// Writes to the device log (DeviceScreen.Logcat).
    /// </summary>
    public static class Log
    {
        public static int Info(string tag, string msg) => Device.DeviceScreen.WriteLog($"I/{tag}: {msg}");

        public static int Error(string tag, string msg) => Device.DeviceScreen.WriteLog($"E/{tag}: {msg}");
    }
}

namespace Android
{
    /// <summary>
    /// The framework's own resource ids.
    /// </summary>
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }

    public static class Resource
    {
        public static class Attribute
        {
            public const int StateChecked = 16842912;
        }

        public static class Id
        {
            public const int Content = 16908290;
        }
    }
}
