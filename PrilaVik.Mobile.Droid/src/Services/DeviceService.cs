/*
 * Answers the shared code's device questions from the application context, so the values come from
 * the app's resources and package rather than from any one screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using PrilaVik.Mobile.Core.Services.Interfaces;

namespace PrilaVik.Mobile.Droid.Services
{
    /// <summary>
    /// Facts about the Android device, read from the app's context; screen sizes are in pixels.
    /// </summary>
    public class DeviceService : IDeviceService
    {
        private static Context Context => Application.Context;

        /// <summary>
        /// Uses the smallest width, so rotating doesn't change the answer: a 411dp phone is not a
        /// tablet, an 800dp tablet is.
        /// </summary>
        public bool IsTablet => Context.Resources.Configuration.SmallestScreenWidthDp >= 600;

        public bool IsPhone => !IsTablet;

        /// <summary>
        /// Fixed answers, since this class is the Android implementation.
        /// </summary>
        public bool IsDesktop => false;

        public bool IsIOS => false;

        public bool IsAndroid => true;

        public bool IsWindows => false;

        public bool IsWinPhone => false;

        /// <summary>
        /// Read from the current metrics, so width and height swap when the device rotates.
        /// </summary>
        public float ScreenWidth => Context.Resources.DisplayMetrics.WidthPixels;

        public float ScreenHeight => Context.Resources.DisplayMetrics.HeightPixels;

        public bool IsLandscape => Context.Resources.Configuration.Orientation == Orientation.Landscape;

        public bool HasCamera => Context.PackageManager.HasSystemFeature(PackageManager.FeatureCamera);

        /// <summary>
        /// Flags of 0 ask for the plain package info, whose VersionName is the version shown to
        /// users.
        /// </summary>
        public string CurrentVersion => Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionName;

        public string ApplicationName => Context.ApplicationInfo.LoadLabel(Context.PackageManager);

        /// <summary>
        /// Reads the release number, such as "10" or "8.1", as a version.
        /// </summary>
        public bool IsRunningOSVersionOrGreater(int majorVersion, int minorVersion) =>
            Version.Parse(Build.VERSION.Release + ".0") >= new Version(majorVersion, minorVersion);
    }
}
