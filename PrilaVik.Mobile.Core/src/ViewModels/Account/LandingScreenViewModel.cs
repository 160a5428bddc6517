/*
 * Drives a landing screen with two actions, signing in and changing the domain. Prepare keeps the
 * navigation parameter, Initialize decides whether the change-domain action is offered, and
 * ReloadLocalization fills in both button labels. Signing in forwards the chosen post-sign-in tab
 * to SignInViewModel. Changing domain hands AskDomain a callback that opens PreloadViewModel.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using PrilaVik.Mobile.API.Services;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Core.ViewModels.Settings;

namespace PrilaVik.Mobile.Core.ViewModels.Account
{
    public class LandingScreenModelParameter
    {
        /// <summary>
        /// Tab the main view should open on once sign-in completes; SignIn copies it into
        /// AuthenticationParameter.SelectedTabAfterSignIn.
        /// </summary>
        public TabIndex SelectedTabAfterSignIn { get; set; }

        public SignInSelectionMode SignInSelectionMode { get; set; }
    }

    public class LandingScreenViewModel : ViewModelBase<LandingScreenModelParameter>
    {
        /// <summary>
        /// Stays null if Prepare received null, in which case SignIn falls back to the Home tab.
        /// </summary>
        private LandingScreenModelParameter parameter;

        private string signInButtonText;
        private string changeDomainButtonText;

        private MvxAsyncCommand signInCommand;
        private bool changeDomainAvailable;
        private MvxAsyncCommand changeDomainCommand;

        public string SignInButtonText
        {
            get => this.signInButtonText;
            set
            {
                this.signInButtonText = value;
                this.RaisePropertyChanged(() => this.SignInButtonText);
            }
        }

        public string ChangeDomainButtonText
        {
            get => this.changeDomainButtonText;
            set
            {
                this.changeDomainButtonText = value;
                this.RaisePropertyChanged(() => this.ChangeDomainButtonText);
            }
        }

        /// <summary>
        /// Built on first read and cached in the field, so every binding gets the same command
        /// instance.
        /// </summary>
        public MvxAsyncCommand SignInCommand => this.signInCommand = this.signInCommand ?? new MvxAsyncCommand(this.SignIn);

        public bool ChangeDomainAvailable
        {
            get => this.changeDomainAvailable;
            set
            {
                this.changeDomainAvailable = value;
                this.RaisePropertyChanged(() => this.ChangeDomainAvailable);
            }
        }

        /// <summary>
        /// Same lazy caching as SignInCommand.
        /// </summary>
        public MvxAsyncCommand ChangeDomainCommand => this.changeDomainCommand = this.changeDomainCommand ?? new MvxAsyncCommand(this.ChangeDomain);

        public LandingScreenViewModel(
            IWebsiteService websiteService,
            IAppConfigurationService appConfigurationService,
            ITrackingService trackingService,
            IClientService clientService,
            IDeviceService deviceService,
            INetworkService networkService,
            IPlatformService platformService,
            IMvxNavigationService navigationService,
            ILocalStorageService localStorageService)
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
        }

        public override void Prepare(LandingScreenModelParameter parameter)
        {
            base.Prepare();
            this.parameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Runs after the base initialization; when the configuration pins a static domain, the
            // change-domain action is hidden.
            this.ChangeDomainAvailable = !this.appConfigurationService.ShouldUseStaticDomain;
        }

        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();
            // Both labels are set here, so they are refreshed whenever localization reloads.
            this.SignInButtonText = LocalizationConstants.Keyword.SignIn.Localized();
            this.ChangeDomainButtonText = LocalizationConstants.Keyword.ChangeDomain.Localized();
        }

        private async Task SignIn()
        {
            // Defaults to Home. A null parameter leaves Home; a parameter whose
            // SelectedTabAfterSignIn is another tab replaces it.
            var initialTab = TabIndex.Home;
            if (this.parameter != null)
            {
                initialTab = this.parameter.SelectedTabAfterSignIn;
            }

            var parameter = new AuthenticationParameter { SelectedTabAfterSignIn = initialTab };
            await this.navigationService.Navigate<AuthenticationParameter>(typeof(SignInViewModel), parameter);
        }

        private async Task ChangeDomain()
        {
            // Navigation to PreloadViewModel happens only inside the callback, so it runs only
            // when AskDomain invokes it.
            AskDomain(() => this.navigationService.Navigate(typeof(PreloadViewModel)));
        }
    }
}
