using Android.Content;

namespace PrilaVik.Mobile.Droid.Utilities
{
    public static class MeasurementConverter
    {
        /// <summary>
        /// Density-independent pixels to the screen's pixels, rounded.
        /// </summary>
        public static int ConvertDpToPixels(Context context, int dp)
        {
            return (int)(dp * context.Resources.DisplayMetrics.Density + 0.5f);
        }
    }
}
