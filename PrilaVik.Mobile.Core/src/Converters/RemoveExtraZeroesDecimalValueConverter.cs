/*
 * Formats a decimal with at most four decimals and no trailing zeros in the binding's culture:
 * 2.5000 gives "2.5" and 3.00 gives "3".
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace PrilaVik.Mobile.Core.Converters
{
    public class RemoveExtraZeroesDecimalValueConverter : MvxValueConverter<decimal, string>
    {
        protected override string Convert(decimal value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString("0.####", culture);
        }
    }
}
