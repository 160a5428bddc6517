/*
 * Holds a locale code with its display name, and ToString yields the display name.
 */
namespace I18NPortable
{
    public class PortableLanguage
    {
        public string Locale { get; set; }
        public string DisplayName { get; set; }

        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
