using System.Threading.Tasks;
using MvvmCross.Navigation;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using System;
using PrilaVik.Mobile.API.Models;

namespace PrilaVik.Mobile.Core.ViewModels.Account
{
    /// <summary>
    /// Parameter view model
    /// </summary>
    public class AuthenticationParameter
    {
        /// <summary>
        /// When true, a finished sign-in closes this screen instead of opening the main view.
        /// </summary>
        public bool WillNotReloadMainViewModelAfterSignIn { get; set; }

        public TabIndex SelectedTabAfterSignIn { get; set; }

        public bool DomainSelectButtonVisible { get; set; }

        public string StorefrontAccess { get; set; }

        /// <summary>
        /// A public field rather than a property, so it raises no change notification.
        /// </summary>
        public string Password;
    }

    /// <summary>
    /// Authentication base view model
    /// </summary>
    public class AuthenticationViewModelBase : ViewModelBase<AuthenticationParameter, DefaultResult>
    {
        protected readonly ISessionService sessionService;
        protected readonly IAuthenticationService authenticationService;
        protected readonly IAccountService accountService;
        protected readonly INavigationState navigationState;

        protected Session fullSession;
        protected AuthenticationParameter parameter;
        private string password;

        protected override string ScreenName => AnalyticsConstants.ScreenNameSignIn;

        /// <summary>
        /// Copied from the parameter in Prepare; stays false when no parameter is given.
        /// </summary>
        public bool WillNotReloadMainViewModelAfterSignIn { get; private set; }

        /// <summary>
        /// Gets or sets the Password
        /// 界面的密码文本框绑定的当前密码属性
        /// </summary>
        public virtual string Password
        {
            get => this.password;
            set
            {
                this.password = value;
                this.RaisePropertyChanged(() => this.Password);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationViewModelBase"/> class.
        /// </summary>
        public AuthenticationViewModelBase(
            ISessionService sessionService,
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
            IAccountService accountService)
            : base(
                  websiteService,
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
            this.accountService = accountService;
            this.navigationState = navigationState;
        }

        /// <summary>
        /// Prepare the specified parameter.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        public override void Prepare(AuthenticationParameter parameter)
        {
            base.Prepare();
            this.parameter = parameter;

            // Set whether our parent would like to reload or not after sign in
            if (parameter != null)
            {
                this.WillNotReloadMainViewModelAfterSignIn = parameter.WillNotReloadMainViewModelAfterSignIn;
            }
        }

        /// <summary>
        /// Marks all content for reload and shows the main view model.
        /// </summary>
        protected virtual async Task ShowBranchViewModel()
        {
            // Reinitialize all keys so each load them as "new"
            foreach (var loadKey in CoreConstants.AllLoadKeys)
            {
                // Every load key is set before navigating, so each tab loads its content as new
                // after sign-in.
                this.navigationState.Set(loadKey, true);
            }

            await this.ShowMainViewModel();
        }

        /// <summary>
        /// Shows the main view model.
        /// </summary>
        protected async Task ShowMainViewModel()
        {
            // Cleared before either exit, so a closed screen never stays in the loading state.
            this.IsLoading = false;

            // If specified by parent close this view and do not reload
            if (this.WillNotReloadMainViewModelAfterSignIn)
            {
                // Closes without clearing the session cache or opening the main view.
                await this.navigationService.Close(this);
                return;
            }

            // Setup main tab based on parameter when specified
            MainViewModelParameter parameter = null;
            // With no parameter, the main view is navigated to with a null parameter.
            if (this.parameter != null)
            {
                parameter = new MainViewModelParameter { SelectedTab = this.parameter.SelectedTabAfterSignIn };
            }

            // The session cache is cleared just before the main view opens.
            this.sessionService.ClearCache();
            await this.navigationService.Navigate<MainViewModelParameter>(typeof(MainViewModel), parameter);
        }
    }
}
