/*
 * Maps a bool to a binding color: false gives the disabled button color, and true gives the light
 * gray text color.
 */
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace PrilaVik.Mobile.Core.Converters
{
    public class DisableColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
        {
            return !value
                        ? AppColors.ButtonDisabledColor
                        : AppColors.LightGrayTextColor;
        }
    }
}
