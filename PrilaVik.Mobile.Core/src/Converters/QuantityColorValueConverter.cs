/*
 * Picks a border color from the insufficient-quantity flag: false gives the default border color,
 * and true gives the out-of-stock color.
 */
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace PrilaVik.Mobile.Core.Converters
{
    public class QuantityColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool isInventoryQuantityInsufficient, object parameter, CultureInfo culture)
        {
            return !isInventoryQuantityInsufficient
                        ? AppColors.DefaultBorderColor
                        : AppColors.OutOfStockColor;
        }
    }
}
