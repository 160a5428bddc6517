/*
 * Base for screen view models. It holds the shared services, which come either from the injecting
 * constructor or from the IoC container in the parameterless one. It exposes loading, offline and
 * data state as bindable properties and supplies common actions: the overflow menu with its
 * view-on-website item, the menu back to home, alerts, domain change and the list or grid
 * preference. Initialize loads the alert texts from site messages and then refreshes the online
 * status. ViewAppearing refreshes the online status and the localization before the base call, and
 * the other lifecycle overrides only log. The derived classes fix the result type, and then the
 * parameter type, to their defaults.
 */
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Account;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Helpers;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using I18NPortable;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using PrilaVik.Mobile.Utils.Logger;
using System.ComponentModel;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class ViewModelBase<TParameter, TResult>
        : MvxViewModel<TParameter, TResult>
        where TParameter : class
        where TResult : class
    {
        protected readonly IWebsiteService websiteService;
        protected readonly IAppConfigurationService appConfigurationService;
        /// <summary>
        /// Not readonly, because ReloadLocalizationIfNeeded resolves it lazily on first use.
        /// </summary>
        protected ILocalizationService localizationService;
        protected readonly ITrackingService trackingService;
        protected readonly IClientService clientService;
        protected readonly IDeviceService deviceService;
        protected readonly INetworkService networkService;
        protected readonly IPlatformService platformService;
        protected readonly ILocalStorageService localStorageService;
        protected readonly IMvxNavigationService navigationService;
        /// <summary>
        /// Set only by the parameterless constructor, and used in log messages.
        /// </summary>
        protected string typeName;

        /// <summary>
        /// Exposes the current I18N instance so views can bind localized strings.
        /// </summary>
        public II18N Strings => I18N.Current;
        /// <summary>
        /// The last language seen. It is null until the first ViewAppearing, which forces one
        /// ReloadLocalization call.
        /// </summary>
        private Language currentLanguage;

        /// <summary>
        /// These three alert texts are filled by Initialize; while they are null the popups use the
        /// SiteMessageConstants defaults.
        /// </summary>
        private string noConnectionMessageTitle;
        private string noConnectionMessageDescription;
        private string serverCommunicationErrorMessage;

        /// <summary>
        /// Subclasses set this to false to keep ShowOfflineBanner false even while offline.
        /// </summary>
        protected bool HasOfflineBanner { get; set; } = true;

        /// <summary>
        /// Matches any single non-digit character, so replacing every match with an empty string
        /// keeps only the digits.
        /// </summary>
        private readonly Regex digitsOnly = new Regex(@"[^\d]");

        public ViewModelBase(
            IWebsiteService websiteService, 
            IAppConfigurationService appConfigurationService,
            ITrackingService trackingService, 
            IClientService clientService, 
            IDeviceService deviceService, 
            INetworkService networkService, IPlatformService platformService, IMvxNavigationService navigationService, ILocalStorageService localStorageService)
        {
            this.websiteService = websiteService;
            this.appConfigurationService = appConfigurationService;
            this.trackingService = trackingService;
            this.clientService = clientService;
            this.deviceService = deviceService;
            this.networkService = networkService;
            this.platformService = platformService;
            this.navigationService = navigationService;
            this.localStorageService = localStorageService;
        }

        public virtual bool SkipLoad { get; set; } = false;

        /// <summary>
        /// A relative path resolved against clientService.Url by ViewOnWebsite. A null value, the
        /// default, makes ViewOnWebsite show the data error popup instead.
        /// </summary>
        protected virtual string WebsitePath => null;

        /// <summary>
        /// Sent with the view-on-website analytics event.
        /// </summary>
        protected virtual string ScreenName => null;
        
        /// <summary>
        /// The local storage key under which ShowListView and ShowGridView save the chosen mode.
        /// </summary>
        protected virtual string ListPresentationModePreferenceKey => null;
        
        private string title;
        public string Title 
        { 
            get
            {
                return title;
            }
            set
            {                
                title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        private bool isLoading;
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                // Only the change from true to false sets DataLoaded, and nothing in this class
                // sets it back to false, so it stays true after the first finished load.
                if (isLoading && !value)
                {
                    // Loading is over
                    // Load view model version will only get triggered once
                    DataLoaded = true;
                }
                isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        private bool isOffline;
        /// <summary>
        /// Set by RefreshOnlineStatus from the network service, and also read by
        /// NoSearchResultsFound in paging subclasses.
        /// </summary>
        public bool IsOffline
        {
            get => isOffline;
            set
            {
                isOffline = value;
                RaisePropertyChanged(() => IsOffline);
            }
        }

        private bool showOfflineMessage;
        public bool ShowOfflineMessage
        {
            get => showOfflineMessage;
            set
            {
                showOfflineMessage = value;
                RaisePropertyChanged(() => ShowOfflineMessage);
            }
        }

        private bool showOfflineBanner;
        public bool ShowOfflineBanner
        {
            get => showOfflineBanner;
            set
            {
                showOfflineBanner = value;
                RaisePropertyChanged(() => ShowOfflineBanner);
            }
        }
        
        private bool showAddingToCartBanner;
        public bool ShowAddingToCartBanner
        {
            get => showAddingToCartBanner;
            set
            {
                showAddingToCartBanner = value;
                RaisePropertyChanged(() => ShowAddingToCartBanner);
            }
        }

        private bool hasOverflowMenu;
        /// <summary>
        /// Whether or not to show the standard overflow "..." icon in the action bar
        /// </summary>
        public bool HasOverflowMenu
        {
            get => hasOverflowMenu;
            set
            {
                hasOverflowMenu = value;
                RaisePropertyChanged(() => HasOverflowMenu);
            }
        }

        /// <summary>
        /// Starts as ListView. ShowListView and ShowGridView change it and persist the choice.
        /// </summary>
        private ListPresentationMode listPresentationMode = ListPresentationMode.ListView;
        public ListPresentationMode ListPresentationMode
        {
            get => listPresentationMode;
            set { listPresentationMode = value; RaisePropertyChanged(() => ListPresentationMode); }
        }

        private MvxAsyncCommand<object> overflowMenuCommand;
        public MvxAsyncCommand<object> OverflowMenuCommand
        {
            get
            {
                // Created on first access and reused afterwards, so every binding gets the same
                // command instance.
                overflowMenuCommand = overflowMenuCommand ?? new MvxAsyncCommand<object>(DisplayOverflowMenu);
                return overflowMenuCommand;
            }
        }

        /// <summary>
        /// By default the menu holds a single view-on-website item. An override may return null,
        /// and DisplayOverflowMenu then shows nothing.
        /// </summary>
        protected virtual IToolMenu GetOverflowToolMenu()
        {            
            return new ToolMenu()
            {
                Items = new List<IToolMenuItem>()
                {
                    new ToolMenuItem()
                    {
                        Title = LocalizationConstants.Keyword.ViewOnWebsite.Localized(),
                        IsSelected = false,
                        Action = ViewOnWebsite
                    },
                }
            };
        }

        public async Task DisplayOverflowMenu(object sender)
        {
            var menu = GetOverflowToolMenu();

            if (menu != null)
            {
                // The sender from the command is passed through unchanged to the platform service.
                platformService.DisplayToolMenu(menu, sender);
            }
        }

        private MvxCommand cancelCommand;
        public MvxCommand CancelCommand
        {
            get
            {
                // The command runs the virtual Cancel, which does nothing unless a subclass
                // overrides it.
                cancelCommand = cancelCommand ?? new MvxCommand(Cancel);
                return cancelCommand;
            }
        }
        
        private MvxAsyncCommand<object> menuCommand;
        public MvxAsyncCommand<object> MenuCommand
        {
            get
            {
                // The command runs the virtual DisplayMenu, whose default returns to the home tab.
                menuCommand = menuCommand ?? new MvxAsyncCommand<object>(DisplayMenu);
                return menuCommand;
            }
        }

        /// <summary>
        /// Determines if data has been loaded
        /// </summary>
        private bool dataLoaded;
        public bool DataLoaded
        {
            get => dataLoaded;
            set { dataLoaded = value; RaisePropertyChanged(() => DataLoaded); }
        }

        // Indicates whether or not data loading has been a failure
        // We redirect the user to the offline screen to retry
        private bool doesDataLoadingFailed;
        public bool DoesDataLoadingFailed
        {
            get => doesDataLoadingFailed;
            set { doesDataLoadingFailed = value; RaisePropertyChanged(() => DoesDataLoadingFailed); }
        }

        // Adaptation for iOS to use a left nav bar button instead of the Android left action bar button
        private string cancelButtonText;
        public string CancelButtonText
        {
            get
            {
                return cancelButtonText;
            }
            set
            {
                cancelButtonText = value;
                RaisePropertyChanged(() => CancelButtonText);
            }
        } 

        private ErrorLoadingViewModel errorLoadingViewModel;
        public ErrorLoadingViewModel ErrorLoadingViewModel
        {
            get { return errorLoadingViewModel; }
            set
            {
                errorLoadingViewModel = value;
                RaisePropertyChanged(() => ErrorLoadingViewModel);
            }
        }

        /// <summary>
        /// This constructor resolves services from the IoC container, not from parameters. The
        /// localization service is not set here; it is fetched later on demand.
        /// </summary>
        public ViewModelBase()
        {
            // GetType returns the concrete subclass, so the logs name the actual screen.
            var type = this.GetType();
            typeName = type.Name;
            Logger.LogInfo("{0} : ViewModelBase ", type.FullName);

            // For debugging purpose, access to other services doesn't work on init
            deviceService = Mvx.IoCProvider.Resolve<IDeviceService>();
            navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            networkService = Mvx.IoCProvider.Resolve<INetworkService>();
            platformService = Mvx.IoCProvider.Resolve<IPlatformService>();
            websiteService = Mvx.IoCProvider.Resolve<IWebsiteService>();
            clientService = Mvx.IoCProvider.Resolve<IClientService>();
            appConfigurationService = Mvx.IoCProvider.Resolve<IAppConfigurationService>();
            trackingService = Mvx.IoCProvider.Resolve<ITrackingService>();
            localStorageService = Mvx.IoCProvider.Resolve<ILocalStorageService>();
        }

        /// <summary>
        /// Fetches localization service and triggers localization reload when
        /// the app language has been changed
        /// </summary>
        private void ReloadLocalizationIfNeeded()
        {
            if (localizationService == null)
            {
                // Resolved on first use only; later calls reuse the same instance.
                localizationService = Mvx.IoCProvider.Resolve<ILocalizationService>();
            }
            Language language = localizationService.GetCurrentLanguage();
            // Check if language has changed
            if (currentLanguage == null || currentLanguage != language)
            {
                currentLanguage = language;
                ReloadLocalization();
            }
        }
        
        /// <summary>
        /// Overrides refresh their localized texts here. It is called from ViewAppearing whenever
        /// the language has changed.
        /// </summary>
        protected virtual void ReloadLocalization()
        {
            // Do nothing by default
        }

        protected void RefreshOnlineStatus()
        {
            // Example: offline with HasOfflineBanner true shows the banner; with HasOfflineBanner
            // false the banner stays hidden while IsOffline is still true.
            IsOffline = !networkService.IsOnline();
            ShowOfflineBanner = IsOffline && HasOfflineBanner;

            Logger.LogDebug("IsOffline  {0} ", IsOffline);
        }

        /// <summary>
        /// The parameter is ignored at this level; subclasses override this to read it.
        /// </summary>
        public override void Prepare(TParameter parameter)
        {
            
        }

        /// <summary>
        /// Makes the presenter identifier parameter.
        /// </summary>
        /// <returns>The root presenter parameter.</returns>
        protected MvxBundle MakeRootPresenterParameter()
        {
            // A one-entry bundle carrying the root-presenter key and value from CoreConstants.
            return new MvxBundle(new Dictionary<string, string> {{CoreConstants.BundlePresenterKey, CoreConstants.BundlePresenterRootValue}});
        }

        /// <summary>
        /// Makes the reset stack parameter.
        /// </summary>
        /// <returns>The clear stack parameter.</returns>
        protected MvxBundle MakeResetStackParameter()
        {
            // A one-entry bundle carrying the reset-stack key with an empty string as its value.
            return new MvxBundle(new Dictionary<string, string> {{CoreConstants.BundleResetStackKey, string.Empty}});
        }
        
        /// <summary>
        /// The alert texts are fetched from the site messages, each with a built-in default. They
        /// load here; until then DisplayOfflinePopup and DisplayDataErrorPopup show the defaults.
        /// </summary>
        public override async Task Initialize()
        {
            // The base initialization runs first, then the three messages are fetched one after
            // another, each with its default passed along.
            await base.Initialize();
            
            noConnectionMessageTitle = await websiteService.GetSiteMessage(
                SiteMessageConstants.NameMobileAppAlertNoInternet,
                SiteMessageConstants.DefaultMobileAppAlertNoInternet);
            
            noConnectionMessageDescription = await websiteService.GetSiteMessage(
                SiteMessageConstants.NameMobileAppAlertNoInternetDescription,
                SiteMessageConstants.DefaultMobileAppAlertNoInternetDescription);
            
            serverCommunicationErrorMessage = await websiteService.GetSiteMessage(
                SiteMessageConstants.NameMobileAppAlertCommunicationError,
                SiteMessageConstants.DefaultMobileAppAlertCommunicationError);

            // The online status is set only after the texts load, so Initialize ends with a
            // current offline state.
            RefreshOnlineStatus();
        }
        public override void ViewAppearing()
        {
            Logger.LogInfo("ViewAppearing {0} ", typeName);
            
            // The online status and localization are brought up to date before base.ViewAppearing
            // runs.
            RefreshOnlineStatus();
            ReloadLocalizationIfNeeded();

            base.ViewAppearing();
        }
        
        public override void ViewAppeared()
        {
            Logger.LogInfo("ViewAppeared {0} ", typeName);

            base.ViewAppeared();
        }

        public override void ViewCreated()
        {
            Logger.LogInfo("ViewCreated {0} ", typeName);

            base.ViewCreated();
        }
        
        public override void ViewDisappeared()
        {
            Logger.LogInfo("ViewDisappeared {0} ", typeName);

            base.ViewDisappeared();
        }

        public override void ViewDisappearing()
        {
            Logger.LogInfo("ViewDisappearing {0} ", typeName);

            base.ViewDisappearing();
        }
        
        public override void ViewDestroy(bool viewFinishing = true)
        {
            Logger.LogInfo("ViewDestroy {0} ", typeName);

            base.ViewDestroy(viewFinishing);
        }

        public override Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            // Every property change of every screen is logged with the type name and property
            // name.
            Logger.LogDebug("RaisePropertyChanged {0} {1}", typeName, changedArgs?.PropertyName);

            return base.RaisePropertyChanged(changedArgs);
        }

        public void DisplayOfflinePopup()
        {
            // Each text falls back to its default while Initialize has not yet filled it.
            platformService.DisplayNoResultAlert(noConnectionMessageTitle ?? SiteMessageConstants.DefaultMobileAppAlertNoInternet, noConnectionMessageDescription ?? SiteMessageConstants.DefaultMobileAppAlertNoInternetDescription, LocalizationConstants.Keyword.OK.Localized());
        }

        public async Task DisplayCameraAccessAlert()
        {
            // The message is fetched anew on every call rather than cached like the other alert
            // texts.
            var cameraAccessAlertMessage = 
                await websiteService.GetSiteMessage(
                    SiteMessageConstants.NameMobileAppAlertCameraAccessDenied,
                    SiteMessageConstants.DefaultMobileAppAlertCameraAccessDenied);
            
            var response = await this.platformService.DisplayAlertAsync(string.Empty,
                cameraAccessAlertMessage,
                LocalizationConstants.Keyword.Settings.Localized(),
                LocalizationConstants.Keyword.Cancel.Localized());

            // AlertAction.Ok is the first button, Settings, which opens the app's settings page.
            // Cancel does nothing.
            if (response == AlertAction.Ok)
            {
                platformService.GoTo(AppGoToOptions.Settings);
            }
        }
        
        public void DisplayDataErrorPopup()
        {
            platformService.DisplayNoResultAlert(LocalizationConstants.Keyword.Error.Localized(), 
                serverCommunicationErrorMessage ?? SiteMessageConstants.DefaultMobileAppAlertCommunicationError, LocalizationConstants.Keyword.OK.Localized());
        }
        
        public void DisplayDataErrorPopup(Exception ex)
        {
            // The alert body is the exception's message followed by its stack trace on a new line.
            platformService.DisplayNoResultAlert(LocalizationConstants.Keyword.Error.Localized(), 
                ex.Message + "\n" + ex.StackTrace, LocalizationConstants.Keyword.OK.Localized());
        }
        
        /// <summary>
        /// Asks for the server's address: one whose server answers is stored and domainChanged runs;
        /// an empty or unreachable one is refused with an alert.
        /// </summary>
        protected void AskDomain(Func<Task> domainChanged)
        {
            // Connectivity is checked again just before asking, so an offline device gets the
            // offline popup instead of the prompt.
            RefreshOnlineStatus();
            if (IsOffline)
            {
                DisplayOfflinePopup();
                return;
            }

            // The text field starts with the current clientService.Host. ChangeDomain reports
            // success as a bool, and domainChanged is awaited only on success.
            platformService.DisplayTextFieldAlert(LocalizationConstants.Keyword.ChangeDomain.Localized(), null, LocalizationConstants.Keyword.OK.Localized(), LocalizationConstants.Keyword.Cancel.Localized(), async domain =>
            {
                if (await appConfigurationService.ChangeDomain(domain))
                {
                    await domainChanged();
                }
                else
                {
                    platformService.DisplayNoResultAlert(LocalizationConstants.Keyword.InvalidDomain.Localized(), LocalizationConstants.Keyword.DomainWebsiteNotResponding.Localized(), LocalizationConstants.Keyword.OK.Localized());
                }
            }, textFieldText: clientService.Host, isSecure: false);
        }

        public void ViewOnWebsite()
        {
            Logger.LogInfo("ViewOnWebsite {0} WebsitePath: {1} ", typeName, WebsitePath);

            // The path is resolved with the standard Uri rules, so a WebsitePath starting with "/"
            // replaces the whole path of clientService.Url rather than extending it.
            var url = WebsitePath == null ? null : new Uri(clientService.Url, WebsitePath).AbsoluteUri;

            if (url != null)
            {
                // The event is tracked with the full URL before the page is opened.
                var analyticsEvent = new AnalyticsEvent(AnalyticsConstants.EventViewOnWebsite, ScreenName)
                                        .WithProperty(AnalyticsConstants.EventPropertyUrl, url);

                trackingService.TrackEvent(analyticsEvent);

                platformService.DisplayUrl(url);
            }
            else
            {
                DisplayDataErrorPopup();
            }
        }
        
        /// <summary>
        /// Saves user preference as "ListView"
        /// </summary>
        protected void ShowListView()
        {
            ListPresentationMode = ListPresentationMode.ListView;
            // The mode is stored as its integer value.
            localStorageService.Save(ListPresentationModePreferenceKey, (int)ListPresentationMode);
        }

        /// <summary>
        /// Saves user preference as "GridView"
        /// </summary>
        protected void ShowGridView()
        {
            ListPresentationMode = ListPresentationMode.GridView;
            // The same storage key as ShowListView, so the last choice wins.
            localStorageService.Save(ListPresentationModePreferenceKey, (int)ListPresentationMode);
        }

        protected virtual async Task DisplayMenu(object sender)
        {
            // Switches to the Home tab before navigating to HomeViewModel. ConfigureAwait(false)
            // lets the code after the await resume off the calling context.
            platformService.ShowTab(TabIndex.Home);

            await navigationService.Navigate(typeof(HomeViewModel)).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Bound through CancelCommand; for example, an iOS screen can show CancelButtonText on a
        /// left nav bar button.
        /// </summary>
        protected virtual void Cancel()
        {
            // Do nothing by default
        }

        public virtual async Task DisplayNotSignedInAlert(string message, TabIndex tabIndex, bool reloadMainView)
        {
            var response = await this.platformService.DisplayAlertAsync(LocalizationConstants.Keyword.NotSignedIn.Localized(),
                message,
                LocalizationConstants.Keyword.SignIn.Localized(),
                LocalizationConstants.Keyword.Cancel.Localized());

            // Only the SignIn button, the first one, which returns AlertAction.Ok, opens login.
            // Example: tabIndex Cart with reloadMainView true sends SelectedTabAfterSignIn Cart
            // and WillNotReloadMainViewModelAfterSignIn false.
            if (response == AlertAction.Ok)
            {
                await navigationService.Navigate<AuthenticationParameter>(typeof(LoginInViewModel), new AuthenticationParameter()
                {
                    SelectedTabAfterSignIn = tabIndex,
                    WillNotReloadMainViewModelAfterSignIn = !reloadMainView,
                });                
            }            
        }
    }

    /// <summary>
    /// Fixes the result type to DefaultResult.
    /// </summary>
    public class ViewModelBase<TParameter> : ViewModelBase<TParameter, DefaultResult>
        where TParameter : class
    {
        public ViewModelBase(IWebsiteService websiteService, 
            IAppConfigurationService appConfigurationService,
            ITrackingService trackingService, 
            IClientService clientService, 
            IDeviceService deviceService, 
            INetworkService networkService, IPlatformService platformService, IMvxNavigationService navigationService, ILocalStorageService localStorageService)
            : base(websiteService, appConfigurationService, trackingService, clientService, deviceService,
                networkService, platformService, navigationService, localStorageService)
        {

        }
    }

    /// <summary>
    /// Fixes the parameter type to DefaultParameter, for screens that take no navigation parameter.
    /// </summary>
    public class ViewModelBase : ViewModelBase<DefaultParameter>
    {
        public ViewModelBase(IWebsiteService websiteService, 
            IAppConfigurationService appConfigurationService,
            ITrackingService trackingService, 
            IClientService clientService, 
            IDeviceService deviceService, 
            INetworkService networkService, IPlatformService platformService, IMvxNavigationService navigationService, ILocalStorageService localStorageService)
            : base(websiteService, appConfigurationService, trackingService, clientService, deviceService,
                networkService, platformService, navigationService, localStorageService)
        {

        }
    }
}
