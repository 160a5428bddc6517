/*
 * Inverts a bool in both binding directions, so ConvertBack exactly undoes Convert and a two-way
 * binding can edit a flag through its negation.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace PrilaVik.Mobile.Core.Converters
{
    public class NotConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }

        protected override bool ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
