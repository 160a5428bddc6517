/*
 * Backs the first-run launch screen. It fills bindable texts for a welcome header, a description,
 * contact and website links and a two-row sign-in prompt, and it exposes three commands for them.
 * The short texts come from localization keys. The description is fetched as a site message
 * through the website service, which is also given a built-in default. The contact and website
 * commands both open the same fixed site through the platform service. Sign-in hands a navigation
 * to the preload screen to the inherited domain prompt.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.ViewModels.Settings;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class LaunchViewModel : ViewModelBase
    {
        /// <summary>
        /// The site that the launch description names.
        /// </summary>
        private const string WebsiteUrl = "https://appvendor.example";

        private string headerText;
        /// <summary>
        /// Each text property stores the value and raises a change notification for its own name,
        /// so reassigning it during a localization reload refreshes the bound label.
        /// </summary>
        public string HeaderText
        {
            get => headerText;
            set
            {
                headerText = value;
                RaisePropertyChanged(() => HeaderText);
            }
        }

        private string descriptionText;
        public string DescriptionText
        {
            get => descriptionText;
            set
            {
                descriptionText = value;
                RaisePropertyChanged(() => DescriptionText);
            }
        }

        private string contactUsText;
        public string ContactUsText
        {
            get => contactUsText;
            set
            {
                contactUsText = value;
                RaisePropertyChanged(() => ContactUsText);
            }
        }

        private MvxCommand contactUsCommand;
        public MvxCommand ContactUsCommand
        {
            get
            {
                // Built on first read and kept in the field, so the view binds to one command
                // instance for the model's lifetime; the same lazy pattern backs the other two
                // commands.
                contactUsCommand = contactUsCommand ?? new MvxCommand(ContactUs);
                return contactUsCommand;
            }
        }

        private string visitWebsiteText;
        public string VisitWebsiteText
        {
            get => visitWebsiteText;
            set
            {
                visitWebsiteText = value;
                RaisePropertyChanged(() => VisitWebsiteText);
            }
        }

        private MvxCommand visitWebsiteCommand;
        public MvxCommand VisitWebsiteCommand
        {
            get
            {
                visitWebsiteCommand = visitWebsiteCommand ?? new MvxCommand(VisitWebsite);
                return visitWebsiteCommand;
            }
        }

        private string signInTextFirstRow;
        public string SignInTextFirstRow
        {
            get => signInTextFirstRow;
            set
            {
                signInTextFirstRow = value;
                RaisePropertyChanged(() => SignInTextFirstRow);
            }
        }

        private string signInTextSecondRow;
        public string SignInTextSecondRow
        {
            get => signInTextSecondRow;
            set
            {
                signInTextSecondRow = value;
                RaisePropertyChanged(() => SignInTextSecondRow);
            }
        }

        private MvxAsyncCommand signInCommand;
        public MvxAsyncCommand SignInCommand
        {
            get
            {
                signInCommand = signInCommand ?? new MvxAsyncCommand(SignIn);
                return signInCommand;
            }
        }

        public LaunchViewModel(IWebsiteService websiteService, IAppConfigurationService appConfigurationService, ITrackingService trackingService, IClientService clientService, IDeviceService deviceService, INetworkService networkService, IPlatformService platformService, IMvxNavigationService navigationService, ILocalStorageService localStorageService) : base(websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, localStorageService)
        {
        }

        public override async Task Initialize()
        {
            IsLoading = true;
            await base.Initialize();
            IsLoading = false;
        }

        protected async override void ReloadLocalization()
        {
            base.ReloadLocalization();
            // These labels are set synchronously from localization keys before the await below, so
            // they update even while the description request is still pending.
            HeaderText = LocalizationConstants.Keyword.FirstTimeWelcome.Localized();
            ContactUsText = LocalizationConstants.Keyword.ContactUs.Localized();
            VisitWebsiteText = LocalizationConstants.Keyword.VisitWebsite.Localized();
            SignInTextFirstRow = LocalizationConstants.Keyword.HaveDomainAlready.Localized();
            SignInTextSecondRow = LocalizationConstants.Keyword.SignInPrompt.Localized();

            // Because the method is async void, callers resume at this await and the description
            // is assigned later, reaching the view through its change notification; the default
            // constant is the fallback passed to the site message lookup.
            DescriptionText = await websiteService.GetSiteMessage(SiteMessageConstants.NameMobileAppLaunchAppDescription, SiteMessageConstants.DefaultMobileAppLaunchAppDescription);
        }

        private void ContactUs()
        {
            platformService.DisplayUrl(WebsiteUrl);
        }
        private void VisitWebsite()
        {
            platformService.DisplayUrl(WebsiteUrl);
        }
        private async Task SignIn()
        {
            // AskDomain receives the navigation to PreloadViewModel as a callback, so that
            // inherited prompt decides whether and when the preload screen opens; this method
            // awaits nothing itself.
            AskDomain(() => navigationService.Navigate(typeof(PreloadViewModel)));
        }
    }
}
