using System;
using System.Reflection;

namespace I18NPortable
{
    /// <summary>
    /// Translates keys with the locale files of a host assembly. The setters return the same
    /// instance so that they can be chained before Init.
    /// </summary>
    public interface II18N
    {
        /// <summary>
        /// The active locale tag, such as "en". Setting a locale that has no file selects the
        /// fallback locale.
        /// </summary>
        string Locale { get; set; }

        /// <summary>
        /// The text of the key in the active locale, else in the fallback locale, else the
        /// not-found symbol.
        /// </summary>
        string this[string key] { get; }

        II18N SetLogger(Action<string> logger);

        II18N SetNotFoundSymbol(string symbol);

        II18N SetFallbackLocale(string locale);

        /// <summary>
        /// Reads every locale file embedded in the host assembly. Throws I18NException when there
        /// is none or one cannot be read.
        /// </summary>
        II18N Init(Assembly hostAssembly);
    }
}
