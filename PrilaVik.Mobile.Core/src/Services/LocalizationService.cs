using System;
using System.Linq;
using System.Threading.Tasks;
using I18NPortable;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Interfaces;

namespace PrilaVik.Mobile.Core.Services
{
    /// <summary>
    /// Applies the chosen language to I18N and keeps it, so GetCurrentLanguage returns the same
    /// instance until another language is chosen.
    /// </summary>
    public class LocalizationService : ILocalizationService
    {
        private readonly IWebsiteService websiteService;
        private readonly ILocalStorageService localStorageService;

        private Language currentLanguage;

        public LocalizationService(IWebsiteService websiteService, ILocalStorageService localStorageService)
        {
            this.websiteService = websiteService;
            this.localStorageService = localStorageService;
        }

        /// <summary>
        /// Null until a language is loaded or chosen.
        /// </summary>
        public Language GetCurrentLanguage()
        {
            return currentLanguage;
        }

        /// <summary>
        /// Takes the website language whose code is the active I18N locale.
        /// </summary>
        public async Task LoadCurrentLanguage()
        {
            var languageCollection = await websiteService.GetLanguages();
            currentLanguage = languageCollection?.Languages?.FirstOrDefault(language => string.Equals(language.LanguageCode, I18N.Current.Locale, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// False when I18N has no texts for the language's code; I18N then shows its fallback
        /// locale.
        /// </summary>
        public Task<bool> ChangeLanguage(Language language)
        {
            I18N.Current.Locale = language.LanguageCode;
            var changed = string.Equals(I18N.Current.Locale, language.LanguageCode, StringComparison.OrdinalIgnoreCase);
            if (changed)
            {
                currentLanguage = language;
            }
            return Task.FromResult(changed);
        }

        /// <summary>
        /// Forgets the chosen language, so the next start uses the default one.
        /// </summary>
        public Task RemoveCurrentLanguage()
        {
            localStorageService.Save(CoreConstants.CurrentLanguageKey, string.Empty);
            currentLanguage = null;
            return Task.CompletedTask;
        }
    }
}
