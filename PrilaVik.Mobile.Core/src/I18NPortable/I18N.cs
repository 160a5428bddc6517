/*
 * Translates keys with locale tables read from text files embedded in a host assembly, shared
 * through one lazily built instance. Call the setters before Init, because Init hands the logger
 * to EmbeddedResourceProvider and selects the fallback as its starting locale. The indexer tries
 * the active locale, then the fallback, then gives the not-found symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using I18NPortable.Providers;
using I18NPortable.Readers;

namespace I18NPortable
{
    public class I18N : II18N
    {
        private const string LocaleFileExtension = ".txt";

        private static readonly Lazy<II18N> current = new Lazy<II18N>(() => new I18N());

        /// <summary>
        /// The one instance the app shares.
        /// </summary>
        public static II18N Current => current.Value;

        private readonly ILocaleReader reader = new TextKvpReader();
        /// <summary>
        /// Locale tags compare ignoring case, so setting Locale to "EN" selects the "en" table.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> translations = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        private Action<string> logger = text => { };
        private string notFoundSymbol = "?";
        private string fallbackLocale;
        private string locale;

        public string Locale
        {
            get => locale;
            set
            {
                // The null test must come first because ContainsKey throws on a null key. Before
                // Init the table is empty, so any value becomes the fallback.
                if (value == null || !translations.ContainsKey(value))
                {
                    logger($"Locale '{value}' has no file, '{fallbackLocale}' is used");
                    value = fallbackLocale;
                }
                locale = value;
            }
        }

        public string this[string key]
        {
            get
            {
                // A null key would make TryGetValue throw, so it skips both the lookup and the
                // logging.
                if (key != null)
                {
                    if (TryTranslate(locale, key, out string text) || TryTranslate(fallbackLocale, key, out text))
                    {
                        return text;
                    }
                    logger($"Key '{key}' not found");
                }
                return notFoundSymbol;
            }
        }

        public II18N SetLogger(Action<string> logger)
        {
            this.logger = logger;
            return this;
        }

        public II18N SetNotFoundSymbol(string symbol)
        {
            notFoundSymbol = symbol;
            return this;
        }

        public II18N SetFallbackLocale(string locale)
        {
            fallbackLocale = locale;
            return this;
        }

        public II18N Init(Assembly hostAssembly)
        {
            var loaded = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            using (var provider = new EmbeddedResourceProvider(hostAssembly, LocaleFileExtension).SetLogger(logger).Init())
            {
                foreach (var availableLocale in provider.GetAvailableLocales())
                {
                    try
                    {
                        loaded[availableLocale.Item1] = reader.Read(provider.GetLocaleStream(availableLocale.Item1));
                    }
                    catch (Exception e)
                    {
                        throw new I18NException(ErrorMessages.ReaderException, e);
                    }
                }
            }

            if (loaded.Count == 0)
            {
                throw new I18NException(ErrorMessages.NoLocalesFound);
            }

            // The tables are swapped in only after every file has been read, so a failed Init
            // keeps the earlier tables.
            translations = loaded;
            // A fallback locale that has no file is still kept, and every lookup then gives the
            // not-found symbol. With no fallback set, the first locale found is used.
            Locale = fallbackLocale ?? loaded.Keys.First();
            return this;
        }

        private bool TryTranslate(string localeName, string key, out string text)
        {
            text = null;
            return localeName != null && translations.TryGetValue(localeName, out var table) && table.TryGetValue(key, out text);
        }
    }
}
