/*
 * Checks localization: the reader that parses key = value text, lookups with fallback through an
 * I18N instance loaded from the core assembly's resources, and the batching of keyword texts into
 * query strings.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using I18NPortable;
using I18NPortable.Readers;
using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;

namespace PrilaVik.Tests.Core
{
    public class LocalizationTests
    {
        [Fact]
        public void TextKvpReaderKeepsTheFirstKeyAndJoinsContinuedLines()
        {
            // The comment is skipped, "sign in" repeats a key differing only in case and is
            // dropped, "a = b = c" splits at the first '=', "second" has no '=' and joins the line
            // before, the escaped \n becomes a newline, and the line after the blank one is
            // dropped.
            var text = "# a comment\nSign In = Log in\nsign in = later\na = b = c\nMulti = first\nsecond\nEscaped = one\\ntwo\n\nOrphan line\n";

            var result = new TextKvpReader().Read(new MemoryStream(Encoding.UTF8.GetBytes(text)));

            // Only Sign In, a, Multi and Escaped remain, and the lookup by "SIGN IN" shows keys
            // are matched without regard to case.
            Assert.Equal(4, result.Count);
            Assert.Equal("Log in", result["SIGN IN"]);
            Assert.Equal("b = c", result["a"]);
            Assert.Equal("first" + Environment.NewLine + "second", result["Multi"]);
            Assert.Equal("one" + Environment.NewLine + "two", result["Escaped"]);
        }

        /// <summary>
        /// Localized() reads I18N.Current; a fresh instance set up as AppStart does it is used here,
        /// so the shared one keeps its locale.
        /// </summary>
        [Fact]
        public void LookupFallsBackFromTheCurrentLocaleToEnglishThenToASpace()
        {
            var i18n = new I18N().SetNotFoundSymbol(" ").SetFallbackLocale("en").Init(typeof(CoreApp).Assembly);
            i18n.Locale = "vi";

            // A key with a Vietnamese text is found there, one without falls back to English, and
            // an unknown or null key gives the not-found symbol.
            Assert.Equal("Đăng nhập", i18n["Sign In"]);
            Assert.Equal("Product Remains", i18n["Product Remains"]);
            Assert.Equal(" ", i18n["No such key"]);
            Assert.Equal(" ", i18n[null]);

            // The test expects a locale with no resource to switch to the fallback, so Locale
            // reads "en".
            i18n.Locale = "fr";
            Assert.Equal("en", i18n.Locale);
            Assert.NotNull(((string)null).Localized());
        }

        /// <summary>
        /// Each batch of texts is counted by the number of texts it holds.
        /// </summary>
        [Fact]
        public void QueryStringBatchesCountTheirOwnTexts()
        {
            // With a limit of 300, the keywords need several batches, and their counts must add up
            // to the total number of keywords.
            var batches = LocalizationConstants.ToListQueryString(300, typeof(LocalizationConstants.Keyword));

            Assert.True(batches.Count > 1);
            Assert.Equal(LocalizationConstants.Count(typeof(LocalizationConstants.Keyword)), batches.Sum(batch => batch.Item2));
        }
    }
}
