// Stands in for the Android part of the MvvmCross Color plugin.
using AndroidColor = Android.Graphics.Color;

namespace MvvmCross.Plugin.Color.Platforms.Android
{
    public static class MvxColorExtensions
    {
        public static AndroidColor ToNativeColor(this System.Drawing.Color color) => new AndroidColor(color.R, color.G, color.B, color.A);
    }
}
