/*
 * Shows the languages offered by the website as a selectable list and switches the app language
 * when one is picked. Initialize builds the header and awaits LoadLanguages, while
 * ReloadLanguagesCommand reruns the same load wrapped in an MvxNotifyTask that the view can
 * observe. LoadLanguages fetches the collection, works out which language is current, builds one
 * cell per language with dividers, then calls SetupCurrentLanguage, which the selection path also
 * calls. The currentLanguage field is the state shared between loading and selecting: only
 * SetupCurrentLanguage writes it, and SelectLanguage reads it to skip a change to the language
 * already in use.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Extensions;
using PrilaVik.Mobile.Core.Helpers;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using I18NPortable;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Settings
{
    public class LanguagesViewModel : ViewModelBase<LanguageCollectionModel>
    {
        #region Private Variables

        /// <summary>
        /// Last language passed to SetupCurrentLanguage; SelectLanguage compares against it, and it
        /// stays null until a load with at least one language finishes.
        /// </summary>
        private Language currentLanguage;
        /// <summary>
        /// Holds the task started by ReloadLanguages, so a bound view can follow its running,
        /// completed or faulted state; the first load from Initialize is awaited directly and is
        /// not stored here.
        /// </summary>
        private MvxNotifyTask loadLanguagesNotifyTask;

        private MvxObservableCollection<LanguageCellViewModel> languages;

        private NavigationHeaderViewModel navigationHeaderViewModel;

        #endregion Private Variables
        #region Properties

        protected override string ScreenName => AnalyticsConstants.ScreenNameLanguages;

        public MvxNotifyTask LoadLanguagesNotifyTask
        {
            get => loadLanguagesNotifyTask;
            private set
            {
                loadLanguagesNotifyTask = value;
                RaisePropertyChanged(() => LoadLanguagesNotifyTask);
            }
        }

        public MvxObservableCollection<LanguageCellViewModel> Languages
        {
            get => languages;
            set
            {
                languages = value;
                RaisePropertyChanged(() => Languages);
            }
        }

        public IMvxCommand<LanguageCellViewModel> SelectLanguageCommand { get; private set; }
        public IMvxCommand ReloadLanguagesCommand { get; private set; }

        public NavigationHeaderViewModel NavigationHeaderViewModel
        {
            get => navigationHeaderViewModel;
            set
            {
                navigationHeaderViewModel = value;
                RaisePropertyChanged(() => NavigationHeaderViewModel);
            }
        }

        #endregion Properties

        #region Constructors

        public LanguagesViewModel(IWebsiteService websiteService, 
                                  IAppConfigurationService appConfigurationService, 
                                  ITrackingService trackingService, 
                                  IClientService clientService, 
                                  IDeviceService deviceService, 
                                  INetworkService networkService, 
                                  IPlatformService platformService, 
                                  IMvxNavigationService navigationService, 
                                  ILocalStorageService localStorageService, 
                                  ILocalizationService localizationService) : base(websiteService, 
                                                                                   appConfigurationService, 
                                                                                   trackingService, 
                                                                                   clientService, 
                                                                                   deviceService, 
                                                                                   networkService, 
                                                                                   platformService, 
                                                                                   navigationService, 
                                                                                   localStorageService) 
        {
            this.localizationService = localizationService;

            // Both commands are created once per instance; selection is asynchronous, while reload
            // is synchronous because it only starts the notify task.
            SelectLanguageCommand = new MvxAsyncCommand<LanguageCellViewModel>(SelectLanguage);
            ReloadLanguagesCommand = new MvxCommand(ReloadLanguages);
        }

        #endregion Constructor
        #region Custom Methods

        public override async Task Initialize()
        {
            // The header reuses this view model's Title and CancelCommand, so its cancel button
            // ends up in the Cancel override below, which closes the screen.
            NavigationHeaderViewModel = new NavigationHeaderViewModel
            {
                Title = Title,
                CancelCommand = CancelCommand,
                IsStandardToolbar = true
            };

            // Awaiting here keeps Initialize pending until the list is built or the load has
            // bailed out.
            await LoadLanguages();
        }

        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();
            // Called again from SelectLanguage after a successful change, so the title follows the
            // newly chosen language.
            Title = LocalizationConstants.Keyword.Languages.Localized();
        }

        // Gets the languages available from the website to be selected by the user.
        private async Task LoadLanguages()
        {
            try
            {
                // The status is refreshed first, so an offline device returns before any request
                // is made; the finally block still resets IsLoading on that path.
                RefreshOnlineStatus();
                if (IsOffline) 
                {
                    ShowOfflineMessage = true;
                    return;
                }

                IsLoading = true;

                LanguageCollectionModel languageCollectionModel = await websiteService.GetLanguages();
                // A null result is treated as a data error; an empty or missing Languages list
                // falls through silently and leaves the previous Languages collection in place.
                if (languageCollectionModel == null)
                {
                    DisplayDataErrorPopup();
                    return;
                }

                if (languageCollectionModel?.Languages != null && languageCollectionModel.Languages.Count > 0)
                {
                    int lastIndex = languageCollectionModel.Languages.Count - 1;
                    MvxObservableCollection<LanguageCellViewModel> languageCells = new MvxObservableCollection<LanguageCellViewModel>();

                    // This local shadows the currentLanguage field, and the field is only updated
                    // afterwards through SetupCurrentLanguage. If the service has no stored
                    // language, the code falls back to the entry whose LanguageCode matches the
                    // active I18N locale ignoring case; for example, locale "en" matches a code of
                    // "EN".
                    Language currentLanguage = localizationService.GetCurrentLanguage();
                    if (currentLanguage == null)
                    {
                        currentLanguage = languageCollectionModel.Languages.FirstOrDefault(x => x.LanguageCode.Equals(I18N.Current.Locale, StringComparison.OrdinalIgnoreCase));
                    }

                    // Divider example with three languages: index 0 gets only a bottom divider,
                    // index 1 gets both, and index 2 (lastIndex) gets only a top divider. A single
                    // language gets neither.
                    for (int i = 0; i < languageCollectionModel.Languages.Count; i++ )
                    {
                        LanguageCellViewModel languageCellViewModel = new LanguageCellViewModel
                        {
                            Language = languageCollectionModel.Languages[i],
                            IsSelected = languageCollectionModel.Languages[i].Id.Equals(currentLanguage?.Id, StringComparison.OrdinalIgnoreCase)
                        };

                        if (i != 0) { languageCellViewModel.ShouldShowTopDivider = true; }
                        if (i != lastIndex) { languageCellViewModel.ShouldShowBottomDivider = true; }

                        languageCells.Add(languageCellViewModel);
                    }

                    // The whole collection is swapped in one assignment, so the view gets a single
                    // property change instead of one notification per added cell.
                    Languages = languageCells;

                    // Set the current language
                    SetupCurrentLanguage(currentLanguage);
                }
            }
            catch (Exception exception) { trackingService?.TrackException(exception); }
            finally { IsLoading = false; }
        }

        /// <summary>
        /// Does nothing beyond analytics when the tapped language is the one in currentLanguage.
        /// Otherwise it asks the localization service to switch, and only when that returns true
        /// does it persist the code, move the selection mark, reload the texts and refresh the
        /// tint.
        /// </summary>
        private async Task SelectLanguage(LanguageCellViewModel languageCellViewModel)
        {
            // Choose the new selected language
            Language selectedLanguage = languageCellViewModel.Language;

            if (currentLanguage != selectedLanguage)
            {
                IsLoading = true;

                bool changedLanguage = await localizationService.ChangeLanguage(selectedLanguage);
                if (changedLanguage)
                {
                    // Save the new language
                    localStorageService.Save(CoreConstants.CurrentLanguageKey, selectedLanguage.LanguageCode);

                    SetupCurrentLanguage(selectedLanguage);

                    // Reload the localized texts
                    ReloadLocalization();

                    // just in case reload platform behaviors
                    platformService.UpdateAppTintColor();
                }
                IsLoading = false;
            }

            // The analytics event is sent on every tap, including a repeat of the current language
            // or a switch that returned false.
            var changeLanguageEvent = new AnalyticsEvent(AnalyticsConstants.EventChangeLanguage, ScreenName).WithProperty(AnalyticsConstants.EventPropertyLanguageId, selectedLanguage.Id)
                                                                                                             .WithProperty(AnalyticsConstants.EventPropertyLanguageCode, selectedLanguage.LanguageCode);
            trackingService.TrackEvent(changeLanguageEvent);
        }

        private void ReloadLanguages()
        {
            // Each call replaces the previous notify task with a new one, and the property setter
            // raises a change so the view rebinds to the latest load.
            LoadLanguagesNotifyTask = MvxNotifyTask.Create(LoadLanguages);
        }

        /// <summary>
        /// Stores the selected language and marks its cell as selected
        /// </summary>
        /// <param name="language">The language to mark as selected</param>
        private void SetupCurrentLanguage(Language language)
        {
            currentLanguage = language;
            // Needs Languages to be populated, which holds after LoadLanguages has assigned the
            // cells and before any cell can be tapped. A null language clears every selection
            // mark, since no Id equals null.
            Languages.ForEach(o => o.IsSelected = o.Language.Id.Equals(language?.Id));
        }

        protected override void Cancel()
        {
            // Overrides the base cancel so that the header's cancel button closes this screen
            // through the navigation service.
            navigationService.Close(this);
        }

        #endregion Custom Methods
    }
}
