/*
 * Maps locale tags to the names of the manifest resources that hold them. Init fills the map, and
 * GetAvailableLocales and GetLocaleStream only read it, so Init must run first. Dispose empties
 * the map, so every stream must be opened before disposal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace I18NPortable.Providers
{
    /// <summary>
    /// Finds the locale files embedded in an assembly from a Locales folder: the resource
    /// "Host.Locales.en.txt" holds the locale "en".
    /// </summary>
    public class EmbeddedResourceProvider : ILocaleProvider
    {
        private const string LocalesFolder = ".Locales.";

        private readonly Assembly hostAssembly;
        private readonly string extension;
        private readonly Dictionary<string, string> resourceNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Action<string> logger = text => { };

        public EmbeddedResourceProvider(Assembly hostAssembly, string extension)
        {
            this.hostAssembly = hostAssembly;
            this.extension = extension;
        }

        /// <summary>
        /// The locale tag serves as both the key and the name.
        /// </summary>
        public IEnumerable<Tuple<string, string>> GetAvailableLocales()
        {
            return resourceNames.Keys.Select(locale => Tuple.Create(locale, locale));
        }

        public Stream GetLocaleStream(string locale)
        {
            // A locale that Init did not find throws KeyNotFoundException.
            return hostAssembly.GetManifestResourceStream(resourceNames[locale]);
        }

        public ILocaleProvider SetLogger(Action<string> logger)
        {
            this.logger = logger;
            return this;
        }

        public ILocaleProvider Init()
        {
            foreach (var name in hostAssembly.GetManifestResourceNames())
            {
                // For "Host.Locales.en.txt", IndexOf gives 4 and start is 13. The length is 19 - 4
                // - 13 = 2, giving "en". A name without the folder gets -1 + 9 = 8, which fails
                // the check below.
                var start = name.IndexOf(LocalesFolder, StringComparison.Ordinal) + LocalesFolder.Length;
                if (start >= LocalesFolder.Length && name.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                {
                    var locale = name.Substring(start, name.Length - extension.Length - start);
                    // Names are compared ignoring case, so a later resource for the same tag
                    // replaces the earlier one.
                    resourceNames[locale] = name;
                    logger($"Locale '{locale}' found in {name}");
                }
            }
            return this;
        }

        public void Dispose()
        {
            resourceNames.Clear();
        }
    }
}
