using System;
using System.Collections.Generic;
using System.IO;

namespace I18NPortable {
    /// <summary>
    /// Locale provider interface.
    /// </summary>
    public interface ILocaleProvider : IDisposable
    {
        /// <summary>
        /// Gets a list of all available locales.
        /// </summary>
        /// <returns>The list of available locales, represented as tuples of String and String, with the key as locale tag and the value as locale name.</returns>
        IEnumerable<Tuple<string, string>> GetAvailableLocales();

        /// <summary>
        /// Gets the requested locale as a stream.
        /// </summary>
        /// <returns>The locale stream.</returns>
        /// <param name="locale">The locale name.</param>
        Stream GetLocaleStream(string locale);

        /// <summary>
        /// Sets the logger.
        /// </summary>
        /// <returns>The same instance of the locale provider.</returns>
        /// <param name="logger">The logger action.</param>
        ILocaleProvider SetLogger(Action<string> logger);

        /// <summary>
        /// Inicializes this instance.
        /// </summary>
        /// <returns>The instance initialized.</returns>
        ILocaleProvider Init();

    }

}
