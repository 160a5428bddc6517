/*
 * Passes a bound Color through unchanged, so a System.Drawing.Color value can feed an MvvmCross
 * color binding directly.
 */
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace PrilaVik.Mobile.Core.Converters
{
    public class ColorValueConverter : MvxColorValueConverter<Color>
    {
        protected override Color Convert(Color value, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
