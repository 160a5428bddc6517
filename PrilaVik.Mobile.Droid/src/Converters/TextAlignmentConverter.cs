/*
 * Maps an alignment name from the view model to Android gravity, ignoring case. "center" gives
 * Center, "right" gives End, and anything else, including null or "left", gives Start.
 */
using System;
using System.Globalization;
using Android.Animation;
using Android.Media;
using Android.Views;
using MvvmCross.Converters;

namespace PrilaVik.Mobile.Droid.Converters
{
    public class TextAlignmentConverter : MvxValueConverter<string, GravityFlags>
    {
        protected override GravityFlags Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value?.ToLower())
            {
                case "center":
                    return GravityFlags.Center;
                case "right":
                    return GravityFlags.End;
                default:
                    return GravityFlags.Start;
            }
        }
    }
}
