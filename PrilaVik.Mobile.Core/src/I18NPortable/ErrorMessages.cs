/*
 * Holds the error texts for locale reader registration and locale loading as constants, so that
 * every check can share the same wording.
 */
namespace I18NPortable
{
    public static class ErrorMessages
    {
        /// <summary>
        /// The first seven messages cover the reader and its file extension, including null
        /// readers, extension format and duplicates; the last two cover loading.
        /// </summary>
        public const string ReaderNull = "Locale reader cannot be null";
        public const string ReaderExtensionNeeded = "Locale reader extension is needed";
        public const string ReaderExtensionStartWithDot = "Locale reader extension should start with '.'";
        public const string ReaderExtensionOneChar = "Locale reader extension should contain at least one char";
        public const string ReaderExtensionJustOneDot = "Locale reader extension should contain just one dot";
        public const string ReaderExtensionTwice = "The same extension cannot be added at two different readers";
        public const string ReaderTwice = "The same reader cannot be added twice";

        public const string NoLocalesFound = "No locales found in specified the host assembly";
        public const string ReaderException = "A reader failed to read the file stream";
    }
}
