/*
 * Colors a field from a bool for validation bindings: true gives the medium gray text color, and
 * false gives the invalid color.
 */
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace PrilaVik.Mobile.Core.Converters
{
    public class ValidationColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
        {
            Color color;
            if (value)
            {
                color = AppColors.MediumGrayTextColor;
            }
            else
            {
                color = AppColors.InvalidColor;
            }

            return color;
        }
    }
}
