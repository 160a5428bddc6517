// Stand-in for the portable part of the MvvmCross Color plugin: converters that give a System.Drawing.Color.
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace MvvmCross.Plugin.Color
{
    public abstract class MvxColorValueConverter<T> : MvxValueConverter<T, System.Drawing.Color>
    {
        protected override System.Drawing.Color Convert(T value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value, parameter, culture);

        protected abstract System.Drawing.Color Convert(T value, object parameter, CultureInfo culture);
    }
}
