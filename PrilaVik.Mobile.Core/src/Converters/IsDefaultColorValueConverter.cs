/*
 * Maps a bool to a binding color: false gives the dark gray text color, and true gives the app's
 * primary color.
 */
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace PrilaVik.Mobile.Core.Converters
{
    public class IsDefaultColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
        {
            return !value
                        ? AppColors.DarkGrayTextColor
                        : AppColors.PrimaryColor;
        }
    }
}
