/*
 * Drives the settings screen: a grouped list with clear-cache and languages rows, a label showing
 * the current host, and flows to change the domain or switch the environment. ReloadData rebuilds
 * the list and the auth and domain state, and it runs when the view appears while not loading,
 * when a sign-out message arrives, and after a successful environment switch. The environment
 * switch toggles clientService.Host between the configured Domain and AuthenticationDomain, checks
 * the new host by loading remote settings, and restores the previous host when either step fails.
 * The sign-out subscription made in Initialize lives in a token that ViewDestroy disposes.
 */
using System;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.API.Services.Messages;
using PrilaVik.Mobile.Core.Extensions;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;

namespace PrilaVik.Mobile.Core.ViewModels.Settings
{
    public class SettingsViewModel : ViewModelBase<ViewModelBase>
    {
        #region Private Variables
        
        private readonly ISessionService sessionService;
        private readonly IAuthenticationService authenticationService;
        /// <summary>
        /// Used only to subscribe to UserSignedOutMessage in Initialize.
        /// </summary>
        protected readonly IMvxMessenger messenger;
        /// <summary>
        /// Receives a true flag for every key in CoreConstants.AllLoadKeys after the cache is
        /// cleared or the environment changes.
        /// </summary>
        private readonly INavigationState navigationState;

        /// <summary>
        /// The MvvmCross messenger subscribes weakly by default, so keeping this token is what
        /// keeps UserSignedOutHandler registered until ViewDestroy disposes it.
        /// </summary>
        private MvxSubscriptionToken userSignedOutToken;

        #endregion Private Variables

        #region Public Variables

        /// <summary>
        /// Local storage key under which the new host is saved after a successful environment
        /// switch.
        /// </summary>
        public const string DomainKey = "DomainKey";

        #endregion Public Variables

        #region Properties

        protected override string ScreenName => AnalyticsConstants.ScreenNameSettings;

        /// <summary>
        /// Set by ReloadData from the authentication service and false until the first reload
        /// finishes; the change-domain flow reads it to decide whether to log out first.
        /// </summary>
        public bool SignedIn { get; private set; }

        // Current Website Domain
        private string currentDomainTitle;
        public string CurrentDomainTitle
        {
            get => currentDomainTitle;
            set
            {
                currentDomainTitle = value;
                RaisePropertyChanged(() => CurrentDomainTitle);
            }
        }

        private string changeDomainTitle;
        public string ChangeDomainTitle
        {
            get => changeDomainTitle;
            set
            {
                changeDomainTitle = value;
                RaisePropertyChanged(() => ChangeDomainTitle);
            }
        }
        
        private MvxAsyncCommand changeDomainCommand;
        /// <summary>
        /// Created on first access and then reused, so bindings always get the same command
        /// instance.
        /// </summary>
        public MvxAsyncCommand ChangeDomainCommand => changeDomainCommand ?? (changeDomainCommand = new MvxAsyncCommand(ChangeDomain));

        // Change Target
        private string changeEnvironmentTitle;
        public string ChangeEnvironmentTitle
        {
            get => changeEnvironmentTitle;
            set
            {
                changeEnvironmentTitle = value;
                RaisePropertyChanged(() => ChangeEnvironmentTitle);
            }
        }

        private MvxAsyncCommand changeEnvironmentCommand;
        public MvxAsyncCommand ChangeEnvironmentCommand => changeEnvironmentCommand ?? (changeEnvironmentCommand = new MvxAsyncCommand(ChangeEnvironment));

        /// <summary>
        /// Read live from the configuration each time, so changes made by LoadRemoteSettings show
        /// up on the next ReloadData.
        /// </summary>
        public bool UseStaticDomain => appConfigurationService.ShouldUseStaticDomain;

        private NavigationHeaderViewModel navigationHeaderViewModel;
        public NavigationHeaderViewModel NavigationHeaderViewModel
        {
            get => navigationHeaderViewModel;
            set
            {
                navigationHeaderViewModel = value;
                RaisePropertyChanged(() => NavigationHeaderViewModel);
            }
        }

        private bool isVisibleChangeEnvironment;
        /// <summary>
        /// ReloadData reads this together with UseStaticDomain to derive IsVisibleDomainLabel.
        /// </summary>
        public bool IsVisibleChangeEnvironment
        {
            get => isVisibleChangeEnvironment;
            set
            {
                isVisibleChangeEnvironment = value;
                RaisePropertyChanged(() => IsVisibleChangeEnvironment);
            }
        }

        private bool isVisibleDomainLabel;
        public bool IsVisibleDomainLabel
        {
            get => isVisibleDomainLabel;
            set
            {
                isVisibleDomainLabel = value;
                RaisePropertyChanged(() => IsVisibleDomainLabel);
            }
        }

        private ListViewGroupViewModel dataSource;
        public ListViewGroupViewModel DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                RaisePropertyChanged(() => DataSource);
            }
        }

        #endregion Properties

        #region Constructors

        public SettingsViewModel(ISessionService sessionService, 
                                 IAuthenticationService authenticationService, 
                                 IWebsiteService websiteService,
                                 IAppConfigurationService appConfigurationService,
                                 ITrackingService trackingService,
                                 IClientService clientService,
                                 IDeviceService deviceService,
                                 INetworkService networkService,
                                 IPlatformService platformService,
                                 IMvxNavigationService navigationService,
                                 ILocalStorageService localStorageService,
                                 INavigationState navigationState,
                                 IMvxMessenger messenger) : base(websiteService,
                                                                 appConfigurationService,
                                                                 trackingService,
                                                                 clientService,
                                                                 deviceService,
                                                                 networkService,
                                                                 platformService,
                                                                 navigationService,
                                                                 localStorageService)
        {
            this.sessionService = sessionService;
            this.authenticationService = authenticationService;
            this.messenger = messenger;
            this.navigationState = navigationState;
        }

        #endregion Constructor

        #region Overriden Methods

        public override async Task Initialize()
        {
            // Set Text Variables
            Title = LocalizationConstants.Keyword.Settings.Localized();
            ChangeDomainTitle = LocalizationConstants.Keyword.ChangeDomain.Localized();
            ChangeEnvironmentTitle = LocalizationConstants.Keyword.ChangeEnvironment.Localized();

            // The previous token, if any, is replaced by the new subscription, since
            // ReloadLocalization calls Initialize again.
            userSignedOutToken = messenger.Subscribe<UserSignedOutMessage>(UserSignedOutHandler);

            NavigationHeaderViewModel = new NavigationHeaderViewModel
            {
                Title = Title,
                CancelCommand = CancelCommand,
                IsStandardToolbar = true
            };

            // The base Initialize runs after the titles, subscription and header are ready.
            await base.Initialize();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Every appearance counts as a screen view, not just the first one.
            var viewListEvent = new AnalyticsEvent(AnalyticsConstants.EventViewScreen, ScreenName);
            trackingService.TrackEvent(viewListEvent);

            //if another page was opened to choose language with back button, reload the data
            //otherwise no need for the reload here as ViewModelBase InitializeAndReloadData will take care about it
            //same for cache cleared
            if (!IsLoading)
            {
                // Started without awaiting; the IsLoading check keeps a second rebuild from
                // starting while one is still running.
                ReloadData();
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The subscription is released only when the view is really finishing, so a temporary
            // teardown keeps sign-out updates coming.
            if (viewFinishing && userSignedOutToken != null)
            {
                userSignedOutToken.Dispose();
                userSignedOutToken = null;
            }
            base.ViewDestroy(viewFinishing);
        }

        #endregion Overriden Methods

        #region Public Methods

        public async Task ReloadData()
        {
            try
            {
                IsLoading = true;

                // Only the online status is refreshed here; this method does not stop when the
                // device is offline.
                RefreshOnlineStatus();

                SignedIn = await authenticationService.IsAuthenticatedAsync();

                CurrentDomainTitle = $"{LocalizationConstants.Keyword.CurrentDomain.Localized()}: {clientService.Host}";
                // Example: with IsVisibleChangeEnvironment false and a static domain in use, the
                // label is hidden; if either the environment option is visible or no static domain
                // is used, it is shown.
                IsVisibleDomainLabel = IsVisibleChangeEnvironment || !UseStaticDomain;
            }
            catch (Exception exception) { trackingService.TrackException(exception); }
            finally
            {
                // The list is built in finally, so the rows still appear when the auth check or
                // host lookup throws, and IsLoading is always cleared at the end.
                MvxObservableCollection<CellGroupViewModel> groupViewModels = new MvxObservableCollection<CellGroupViewModel>();

                CellGroupViewModel firstGroupViewModel = FirstGroupViewModel();
                if (firstGroupViewModel != null)
                {
                    groupViewModels.Add(firstGroupViewModel);
                }

                foreach (CellGroupViewModel section in groupViewModels)
                {
                    // Same divider rule as the languages list: the first cell has no top divider,
                    // the last has no bottom divider, and a single cell has neither. Every cell
                    // must be a DefaultMenuOptionViewModel or the cast throws.
                    int lastIndex = section.Cells.Count - 1;
                    for (int i = 0; i < section.Cells.Count; i++)
                    {
                        var cell = (DefaultMenuOptionViewModel)section.Cells[i];

                        if (i != 0) { cell.ShouldShowTopDivider = true; }
                        if (i != lastIndex) { cell.ShouldShowBottomDivider = true; }
                    }
                }

                DataSource = new ListViewGroupViewModel
                {
                    SectionViewModels = groupViewModels
                };

                IsLoading = false;
            }
        }

        #endregion Public Methods

        #region Custom Methods

        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();
            // Running Initialize again refreshes the localized titles and rebuilds the header with
            // the new Title.
            Initialize();
        }

        private CellGroupViewModel FirstGroupViewModel()
        {
            var firstGroup = new CellGroupViewModel
            {
                Cells = new MvxObservableCollection<object>()
            };

            // Clearing the cache acts right away and shows an alert, while the languages row below
            // pushes LanguagesViewModel; only that row gets a disclosure indicator.
            firstGroup.Cells.Add(new DefaultMenuOptionViewModel
            {
                PrimaryText = LocalizationConstants.Keyword.ClearCache.Localized(),
                ActionLink = new MvxCommand(ClearDeviceCache),
                ShouldPresentDisclosureIndicator = false,
                Height = 60,
            });

            firstGroup.Cells.Add(new DefaultMenuOptionViewModel
            {
                PrimaryText = LocalizationConstants.Keyword.Languages.Localized(),
                ActionLink = new MvxCommand(() => navigationService.Navigate(typeof(LanguagesViewModel))),
                ShouldPresentDisclosureIndicator = true,
                Height = 60
            });

            return firstGroup;
        }

        // Change Domain Command
        private async Task ChangeDomain()
        {
            // The event is tracked before the offline check, so attempts made while offline are
            // counted too.
            var changeDomainEvent = new AnalyticsEvent(AnalyticsConstants.EventChangeDomain, ScreenName);
            trackingService.TrackEvent(changeDomainEvent);

            // Check Connection Status
            if (IsOffline)
            {
                DisplayOfflinePopup();
                return;
            }

            await DisplayChangeDomainConfirmationAlert();
        }

        /// <summary>
        /// Unlike ChangeDomain, this command sends no analytics event of its own.
        /// </summary>
        private async Task ChangeEnvironment()
        {
            // Check Connection Status
            if (IsOffline)
            {
                DisplayOfflinePopup();
                return;
            }
            await DisplayChangeEnvironmentConfirmationAlert();
        }

        private void ClearDeviceCache()
        {
            var clearCacheEvent = new AnalyticsEvent(AnalyticsConstants.EventClearCache, ScreenName);
            trackingService.TrackEvent(clearCacheEvent);

            try
            {
                // The load flags are set and the success alert is shown only if ClearCache returns
                // normally; if it throws, no flag is set and the failure alert is shown instead.
                sessionService.ClearCache();

                foreach (string loadKey in CoreConstants.AllLoadKeys)
                {
                    navigationState.Set(loadKey, true);
                }
                platformService.DisplayNoResultAlert(LocalizationConstants.Keyword.Success.Localized(), LocalizationConstants.Keyword.CacheCleared.Localized(), LocalizationConstants.Keyword.OK.Localized());
            }
            catch(Exception exception)
            {
                trackingService.TrackException(exception);
                platformService.DisplayNoResultAlert(LocalizationConstants.Keyword.Failed.Localized(), LocalizationConstants.Keyword.CacheNotCleared.Localized(), LocalizationConstants.Keyword.OK.Localized());
            }

        }

        // Alert Definitions

        protected async Task DisplayChangeDomainConfirmationAlert()
        {
            // Cancel does nothing. On OK, a signed-in user is logged out first, the stored
            // language is removed when a localization service is present, and AskDomain then
            // receives a callback that opens the landing screen with the Account tab and Account
            // sign-in mode.
            AlertAction alertAnswer = await platformService.DisplayAlertAsync(LocalizationConstants.Keyword.ChangeDomain.Localized(), LocalizationConstants.Keyword.ChangingDomainInfo.Localized(), LocalizationConstants.Keyword.OK.Localized(), LocalizationConstants.Keyword.Cancel.Localized());
            if (alertAnswer == AlertAction.Ok)
            {
                // If is Signed In, Log Out to Avoid Conflicts
                if (SignedIn)
                {
                    await authenticationService.LogoutAsync(false);
                }

                // Clear User's Language
                if (localizationService != null) { await localizationService.RemoveCurrentLanguage(); }

                // The new domain's sign-in is offered on the landing screen.
                AskDomain(() => navigationService.Navigate<LandingScreenViewModel, LandingScreenModelParameter>(new LandingScreenModelParameter { SelectedTabAfterSignIn = TabIndex.Account, SignInSelectionMode = SignInSelectionMode.Account }));
            }
        }

        protected async Task DisplayChangeEnvironmentConfirmationAlert()
        {
            AlertAction alertAnswer = await platformService.DisplayAlertAsync(LocalizationConstants.Keyword.ChangeEnvironment.Localized(), LocalizationConstants.Keyword.ChangingEnvironmentInfo.Localized(), LocalizationConstants.Keyword.OK.Localized(), LocalizationConstants.Keyword.Cancel.Localized());
            if (alertAnswer == AlertAction.Ok)
            {
                // The host in use before the switch is kept so that it can be restored when the
                // new host is invalid or its settings cannot be loaded.
                string currentUrlString = clientService.Host;

                try
                {
                    // Update Host
                    var newUri = new Uri((appConfigurationService.Domain.MakeSimpleUrl().Equals(currentUrlString.MakeSimpleUrl()) ? 
                                                         appConfigurationService.AuthenticationDomain : appConfigurationService.Domain).MakeValidUrl());
                    // Only the host and port are kept; scheme and path are dropped.
                    clientService.Host = newUri.Authority;
                }
                catch(Exception exception)
                {
                    trackingService.TrackException(exception);
                    platformService.DisplayNoResultAlert(LocalizationConstants.Keyword.InvalidDomain.Localized(),
                                         LocalizationConstants.Keyword.DomainWebsiteNotResponding.Localized(),
                                         LocalizationConstants.Keyword.OK.Localized());

                    // Host is assigned only after the new Uri has been built, so reaching this
                    // catch usually means it still holds the old value; it is rebuilt from
                    // currentUrlString anyway.
                    var validUri = new Uri(currentUrlString.MakeValidUrl());
                    clientService.Host = validUri.Authority;

                    return;
                }

                // The settings are loaded against the already changed host; a false result means
                // the device was offline or the load threw, and an alert has already been shown.
                bool authSettingsFound = await TestAndGetSettings();
                if (!authSettingsFound)
                {
                    // Settings not found, restore the previous host
                    var validUri = new Uri(currentUrlString.MakeValidUrl());
                    clientService.Host = validUri.Authority;

                    return;
                }

                // These steps run only after the settings loaded. The host is saved and the cache
                // cleared before ReloadData, so the domain label shows the new host.
                foreach (string loadKey in CoreConstants.AllLoadKeys)
                {
                    navigationState.Set(loadKey, true);
                }

                localStorageService.Save(DomainKey, clientService.Host);

                // Clear Cache
                sessionService.ClearCache();

                // Reload Menu With Old/New Settings
                await ReloadData();

                // just in case reload platform behaviors
                platformService.UpdateAppTintColor();
            }
        }

        private async Task<bool> TestAndGetSettings()
        {
            try
            {
                bool online = networkService.IsOnline();
                // The banner follows the connectivity check, and offline exits early with the
                // offline popup.
                ShowOfflineBanner = !online;

                if (!online)
                {
                    DisplayOfflinePopup();

                    return false;
                }

                // IsLoading is reset both after a successful load and in the catch, so no path
                // that reaches the load leaves the spinner on.
                IsLoading = true;

                await appConfigurationService.LoadRemoteSettings();

                IsLoading = false;
            }
            catch (Exception ex)
            {
                IsLoading = false;

                trackingService.TrackException(ex);

                DisplayDataErrorPopup(ex);

                return false;
            }

            return true;
        }

        private void UserSignedOutHandler(UserSignedOutMessage userSignedOutMessage)
        {
            // Rebuilding after a sign-out refreshes SignedIn, so a later domain change does not
            // try to log out again; the task is not awaited.
            ReloadData();
        }

        protected override void Cancel()
        {
            // The header's cancel button, wired in Initialize, closes this screen through the
            // navigation service.
            navigationService.Close(this);
        }

        #endregion Custom Methods
    }
}
