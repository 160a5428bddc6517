using System;
using System.Globalization;
using MvvmCross.Converters;

namespace PrilaVik.Mobile.Core.ViewModels.Base.Converters
{
    /// <summary>
    /// Date to string value converter
    /// </summary>
    public class DateStringFormatConverter : MvxValueConverter<DateTime, string>
    {
        /// <summary>
        /// Convert DateTime object to string with optional parameter format
        /// </summary>
        /// <returns>The converted date string</returns>
        /// <param name="value">Datetime value object to convert</param>
        /// <param name="targetType">The target property type</param>
        /// <param name="parameter">Optional conversion parameter eg: format string parameter</param>
        /// <param name="culture">The CultureInfo property</param>
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            // Without a format, the culture argument is ignored and the default date and time form
            // of the current culture is used.
            if (parameter == null)
            {
                return value.ToString();
            }
            else
            {
                // The parameter is spliced into a composite format. For example, a parameter of
                // "d" builds "{0:d}".
                return string.Format("{0:" + parameter + "}", value);
            }
        }
    }
}
