using I18NPortable;

namespace PrilaVik.Mobile.Core.Services
{
    public static class LocalizationExtensions
    {
        /// <summary>
        /// The text of the key in the current locale, else in English; a null or missing key gives
        /// the not-found symbol, a single space once AppStart has set up I18N.
        /// </summary>
        public static string Localized(this string key)
        {
            return I18N.Current[key];
        }
    }
}
