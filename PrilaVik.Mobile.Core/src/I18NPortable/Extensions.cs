using System;

namespace I18NPortable
{
    public static class Extensions
    {
        /// <summary>
        /// Turns each written "\n" of a locale value into a line break.
        /// </summary>
        public static string UnescapeLineBreaks(this string value)
        {
            return value.Replace("\\n", Environment.NewLine);
        }
    }
}
