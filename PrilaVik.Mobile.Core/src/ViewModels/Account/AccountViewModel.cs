using System;
using System.Collections.Generic;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Models.ContentManagement.Widgets;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Core.ViewModels.Widgets;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using System.Linq;

namespace PrilaVik.Mobile.Core.ViewModels.Account
{
    /// <summary>
    /// Account tab page view model for the root account menu tab page
    /// </summary>
    public class AccountViewModel
        : BaseDynamicContentViewModel, ActionsWidgetViewModel.ISignOutable
    {
        private readonly IBrilanixService dataService;
        private readonly INavigationState navigationState;

        private AccountHeaderViewModel headerViewModel;
        private AccountFooterViewModel footerViewModel;

        private AccountState currentAccountState;

        /// <summary>
        /// Gets or sets the data collection containing top level widgets that are a direct Websitepros widget response
        /// </summary>
        public override MvxObservableCollection<WidgetViewModel> DataSource
        {
            get => base.DataSource;
            set => base.DataSource = value;
        }

        /// <summary>
        /// Gets or sets the AccountHeaderViewModel
        /// </summary>
        public AccountHeaderViewModel HeaderViewModel
        {
            get => headerViewModel;
            set
            {
                headerViewModel = value;
                this.RaisePropertyChanged(() => this.HeaderViewModel);
            }
        }

        /// <summary>
        /// Gets or sets the AccountFooterViewModel
        /// </summary>
        public AccountFooterViewModel FooterViewModel
        {
            get => footerViewModel;
            set
            {
                footerViewModel = value;
                this.RaisePropertyChanged(() => this.FooterViewModel);
            }
        }

        /// <summary>
        /// Gets the screen name
        /// </summary>
        protected override string ScreenName => AnalyticsConstants.ScreenNameAccount;

        /// <summary>
        /// Gets the supported widget type to act as the parent node of a widget tree returned from this viewmodel
        /// </summary>
        /// <value>The supported widget type of the top of the tree - usually carousel and content parser</value>
        protected override List<Type> SupportedTopLevelWidgetTypes => new List<Type> { typeof(CarouselWidget), typeof(ActionsWidget), typeof(SearchHistoryWidget) };

        /// <summary>
        /// Gets the page content type used for displaying the items in the dynamic page
        /// </summary>
        protected override ContentType? PageContentType { get; } = ContentType.Account;

        /// <summary>
        /// Gets the account state
        /// </summary>
        public AccountState CurrentAccountState
        {
            get => currentAccountState;
            set
            {
                currentAccountState = value;
                this.RaisePropertyChanged(() => this.CurrentAccountState);
                // Mirrors the state into the header, so the header must exist before this setter
                // runs. Initialize creates it first.
                this.headerViewModel.IsAuthenticated = value == AccountState.Autenticated;
            }
        }

        protected override string WebsitePath { get; } = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountViewModel"/> class
        /// </summary>
        /// <param name="authenticationService">Authentication service.</param>
        /// <param name="locatorService">Locator service.</param>
        /// <param name="trackingService">Tracking service.</param>
        /// <param name="websiteService">Website service.</param>
        /// <param name="appConfigurationService">App configuration service.</param>
        /// <param name="clientService">Client service.</param>
        /// <param name="networkService">Network service.</param>
        /// <param name="deviceService">Device service.</param>
        /// <param name="platformService">Platform service.</param>
        /// <param name="navigationService">Navigation service.</param>
        /// <param name="localStorageService">Local storage service.</param>
        /// <param name="contentConfigurationService">Content configuration service.</param>
        public AccountViewModel(
            IAuthenticationService authenticationService,
            ILocatorService locatorService,
            ITrackingService trackingService,
            IWebsiteService websiteService,
            IAppConfigurationService appConfigurationService,
            IClientService clientService,
            INetworkService networkService,
            IDeviceService deviceService,
            IPlatformService platformService,
            IMvxNavigationService navigationService,
            ILocalStorageService localStorageService,
            IContentConfigurationService contentConfigurationService,
            INavigationState navigationState,
            IBrilanixService dataService,
            IMvxMessenger messenger)
            : base(
                  websiteService,
                  appConfigurationService,
                  trackingService,
                  clientService,
                  deviceService,
                  networkService,
                  platformService,
                  navigationService,
                  localStorageService,
                  contentConfigurationService,
                  locatorService,
                  authenticationService, messenger)
        {
            this.navigationState = navigationState;
            this.dataService = dataService;
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        /// <returns>The initialize.</returns>
        public override async Task Initialize()
        {
            // Returns before any setup while SkipLoad is true. ViewAppearing sets it and clears it
            // only when a reload is due.
            if (SkipLoad == true)
            {
                return;
            }

            this.Title = LocalizationConstants.Keyword.Account.Localized();

            // Setting up default template and values
            this.HasOverflowMenu = true;

            // Ensure are controller in loading state initally
            this.IsLoading = true;

            // Configure the UI when we have errors loading
            ErrorLoadingViewModel = new ErrorLoadingViewModel
            {
                RetryCommand = new MvxAsyncCommand(() => this.LoadData(true, true, null)),
                DataLoadingFailMessage = LocalizationConstants.Keyword.ErrorLoadingAccount.Localized()
            };

            // Create children view models if we need to
            this.CreateAccountHeaderViewModelIfNeeded();
            // Both children must exist before ReloadAccountState, because its state setter and
            // text update write into the header.
            this.CreateAccountFooterViewModelIfNeeded();

            // Update UI state
            await this.ReloadAccountState();

            // Create webiste data source and data load
            await base.Initialize().ConfigureAwait(false);
        }

        /// <summary>
        /// Views the appearing.
        /// </summary>
        public override void ViewAppearing()
        {
            // Get latest content and cart data if loaded flag will reload account has been set
            // This is to handle issues with dynamic content being cached
            // App resume to this tab will always reload all dynamic tabs content and cart
            this.SkipLoad = true;
            // The reload flag is one-shot: it is read, acted on when true, and always removed, so
            // the next appearance does not reload again.
            if (this.navigationState.TryGetValue(CoreConstants.AccountShouldReloadKey, out object shouldReload))
            {
                if ((bool)shouldReload)
                {
                    this.SkipLoad = false;
                    // Not awaited, so the view appears while the data loads.
                    this.LoadData(false, true, null);
                }

                this.navigationState.Remove(CoreConstants.AccountShouldReloadKey);
            }
            else if (this.DataSource.Count <= 0)
            {
                // This will reload content when not loaded and no app resume
                this.SkipLoad = false;
                // An empty data source means nothing has loaded yet, so a load runs even without a
                // reload flag.
                this.LoadData(false, true, null);
            }

            // Ensure that we have the correct account state
            // This will cover the case where the account has logged out while in the cart page
            if (this.isInitialized)
            {
                // Not awaited. ReloadAccountState catches and tracks its own exceptions and clears
                // IsLoading when done.
                this.ReloadAccountState();
            }

            base.ViewAppearing();

            // Track screen
            this.trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewScreen, this.ScreenName));
        }

        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();

            this.Title = LocalizationConstants.Keyword.Account.Localized();
            // ErrorLoadingViewModel is set in Initialize, so it may still be null if localization
            // reloads earlier.
            if (this.ErrorLoadingViewModel != null)
            {
                this.ErrorLoadingViewModel.DataLoadingFailMessage = LocalizationConstants.Keyword.ErrorLoadingAccount.Localized();
            }

            // Creates the footer first if it does not exist yet, so this also works before
            // Initialize has run.
            this.UpdateAccountFooterViewModelTexts();
        }

        private void CreateAccountHeaderViewModelIfNeeded()
        {
            if (this.headerViewModel != null)
            {
                return;
            }

            // Built once. Later state changes only rewrite its texts and its authenticated flag.
            this.HeaderViewModel = new AccountHeaderViewModel
            {
                SignInCommand = new MvxAsyncCommand(this.SignIn),
                SignedInImage = "account.svg"
            };
        }

        private async Task UpdateAccountHeaderViewModelTextsAsync()
        {
            if (this.CurrentAccountState == AccountState.Autenticated)
            {
                // The customer is looked up by the user name kept in local storage. DoSignOut
                // clears that storage.
                CustomerByMobileQueryParameters customerByMobileQueryParameters = new CustomerByMobileQueryParameters() { Account = localStorageService.Load("UserName") };
                CustomerDto customer = await dataService.GetCustomer(customerByMobileQueryParameters);

                if (customer != null)
                {
                    headerViewModel.AccountTitle = customer?.CusName;
                    // The greeting falls back to the customer name when no mobile number is
                    // present.
                    headerViewModel.GreetingText = customer.Mobile ?? customer.CusName;
                    // Customers without a card name are shown as new members.
                    headerViewModel.SubtitleText = !string.IsNullOrEmpty(customer?.CardName) ? customer?.CardName : LocalizationConstants.Keyword.NewMember.Localized();
                }
                else
                {
                    // A signed-in user with no customer record is shown a message and then signed
                    // out.
                    this.platformService.DisplayToast(LocalizationConstants.Keyword.UserNotFound.Localized(), 3d);
                    await this.DoSignOut();
                }
            }
            else
            {
                this.headerViewModel.AccountTitle = string.Empty;
                // The unauthenticated description comes from a site message, with the second
                // constant used as its default.
                this.headerViewModel.NotSignedInfoText = await this.websiteService.GetSiteMessage(SiteMessageConstants.NameMobileAppAccountUnauthenticatedDescription, SiteMessageConstants.DefaultMobileAppAccountUnauthenticatedDescription);
                this.headerViewModel.SignInButtonText = LocalizationConstants.Keyword.SignIn.Localized();
            }
        }

        private void CreateAccountFooterViewModelIfNeeded()
        {
            if (this.footerViewModel != null)
            {
                return;
            }

            // Assigned to the field directly, so no FooterViewModel change is raised. The field
            // must be set before the text update below, which calls back into this method and
            // returns only because the field is non-null. Each link is offered only when its
            // configured URL is non-empty.
            this.footerViewModel = new AccountFooterViewModel
            {
                IsPrivacyPolicyAvailable = !string.IsNullOrEmpty(this.appConfigurationService?.PrivacyPolicyUrl),
                IsTermsOfUseAvailable = !string.IsNullOrEmpty(this.appConfigurationService?.TermsOfUseUrl),
                TermsOfUseCommand = new MvxCommand(this.OpenTermsOfUse),
                PrivacyPolicyCommand = new MvxCommand(this.OpenPrivacyPolicy)
            };
            this.UpdateAccountFooterViewModelTexts();
        }

        private void UpdateAccountFooterViewModelTexts()
        {
            // Covers calls from ReloadLocalization that can come before Initialize has created the
            // footer.
            this.CreateAccountFooterViewModelIfNeeded();

            this.footerViewModel.TermsOfUseText = LocalizationConstants.Keyword.TermsOfUse.Localized();
            this.footerViewModel.PrivacyPolicyText = LocalizationConstants.Keyword.PrivacyPolicy.Localized();
        }

        private async Task ReloadAccountState(bool forceReload = false)
        {
            try
            {
                // When offline, the state and header are left as they were, but IsLoading is still
                // cleared in finally.
                this.RefreshOnlineStatus();
                if (this.IsOffline)
                {
                    return;
                }

                var newAccountState = await this.authenticationService.IsAuthenticatedAsync() ? AccountState.Autenticated : AccountState.NotAuthenticated;
                
                // Skips the header update and its customer lookup when the state has not changed,
                // unless forceReload is set.
                if (!forceReload && this.CurrentAccountState == newAccountState)
                {
                    return;
                }

                this.CurrentAccountState = newAccountState;

                await this.UpdateAccountHeaderViewModelTextsAsync();
            }
            catch (Exception ex)
            {
                // Failures are tracked, not rethrown, so callers never see them. The state is
                // forgotten, so the next reload updates the header again.
                this.trackingService.TrackException(ex, null);
                this.currentAccountState = default(AccountState);
            }
            finally
            {
                // Cleared on every path, including the offline and unchanged-state returns.
                this.IsLoading = false;
            }
        }

        /// <summary>
        /// Called for each widget that is a top-level widget.  This allows for special case setup checks
        /// since these may be any combination of widget types within the tree
        /// </summary>
        /// <param name="widget">The top level widget</param>
        /// <returns>The widget</returns>
        protected override WidgetViewModel TopLevelViewModelForWidget(Widget widget)
        {
            WidgetViewModel widgetViewModel = base.TopLevelViewModelForWidget(widget);
            if (widgetViewModel is ActionsWidgetViewModel actionsWidgetViewModel)
            {
                // Routes the sign-out of the actions widget to this view model's confirmed
                // SignOut.
                actionsWidgetViewModel.SignOutDelegate = this;
            }

            return widgetViewModel;
        }

        protected async Task SignIn()
        {
            // Signing in while offline shows a popup instead of navigating.
            if (this.IsOffline)
            {
                this.DisplayOfflinePopup();
                return;
            }

            await this.navigationService.Navigate<LoginInViewModel, AuthenticationParameter>(new AuthenticationParameter { SelectedTabAfterSignIn = TabIndex.Home }).ConfigureAwait(false);
        }

        private void OpenPrivacyPolicy()
        {
            this.trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewPrivacyPolicy, this.ScreenName));
            this.platformService.DisplayUrl(this.appConfigurationService.PrivacyPolicyUrl);
        }

        private void OpenTermsOfUse()
        {
            this.trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewTermsOfUse, this.ScreenName));
            this.platformService.DisplayUrl(this.appConfigurationService.TermsOfUseUrl);
        }

        public async Task SignOut()
        {
            var dialogResult = await this.platformService.DisplayAlertAsync(LocalizationConstants.Keyword.SignOut.Localized(), string.Empty, LocalizationConstants.Keyword.OK.Localized(), LocalizationConstants.Keyword.Cancel.Localized());
            // Sign-out is tracked and performed only when the user confirms.
            if (dialogResult == AlertAction.Ok)
            {
                this.trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventSignOut, this.ScreenName));
                await this.DoSignOut();
            }
        }

        private async Task DoSignOut()
        {
            // When offline, no logout happens and the user stays signed in.
            if (this.IsOffline)
            {
                this.DisplayOfflinePopup();
                return;
            }

            try
            {
                await this.authenticationService.LogoutAsync(false);

                // Set loading flag and unauthenticted state
                this.IsLoading = true;
                // Runs after logout, so the state read reflects it. ConfigureAwait(true) resumes
                // on the captured context before the bound properties change.
                await this.ReloadAccountState().ConfigureAwait(true);

                // Ensure full account/carousel/content + cart content reload
                this.SkipLoad = false;
                await this.LoadData(true, true, null).ConfigureAwait(true);

                // Force account reload next time account is loaded
                // This is to handle content that will not load initially after sign in/out
                // Or when the user browserd from the account page to a child page and pressed back
                foreach (var loadKey in CoreConstants.AllLoadKeys)
                {
                    // Every load key is set, so each tab reloads its content the next time it
                    // loads.
                    this.navigationState.Set(loadKey, true);
                }

                // Cleared after the reload; this removes the stored user name that the customer
                // lookup reads.
                this.localStorageService.ClearAll();
                await this.navigationService.Navigate<LoginInViewModel, AuthenticationParameter>(new AuthenticationParameter { SelectedTabAfterSignIn = TabIndex.Home }).ConfigureAwait(false);
            }
            finally
            {
                // Cleared even when logout or reload throws. With no catch, the exception still
                // reaches the caller.
                this.IsLoading = false;
            }
        }
    }
}
