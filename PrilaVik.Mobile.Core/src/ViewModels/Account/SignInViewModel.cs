using System.Threading.Tasks;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using MvvmCross.Navigation;

namespace PrilaVik.Mobile.Core.ViewModels.Account
{
    /// <summary>
    /// Sign-in screen: signs in with the mobile number and password, and leads on to password
    /// reset, sign-up and the guest service, showroom and promotion dialogs.
    /// </summary>
    public class SignInViewModel : SignInViewModelBase
    {
        public SignInViewModel(ISessionService sessionService,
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
            : base(sessionService, authenticationService, websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, localStorageService, navigationState, accountService)
        {
        }

        /// <summary>
        /// Signing in keeps the session's tokens, among them the "bearerToken" the tabs check; the
        /// user name and the customer's id are stored for the screens that load the customer's
        /// data. A wrong pair shows an alert and the screen stays.
        /// </summary>
        protected override async Task AttemptSignIn()
        {
            RefreshOnlineStatus();
            if (IsOffline)
            {
                DisplayOfflinePopup();
                return;
            }

            IsLoading = true;
            var session = await authenticationService.LoginAsync(UserName, Password);
            if (session == null)
            {
                IsLoading = false;
                platformService.DisplayNoResultAlert(LocalizationConstants.Keyword.Error.Localized(), LocalizationConstants.Keyword.IncorrectLoginOrPassword.Localized(), LocalizationConstants.Keyword.OK.Localized());
                return;
            }

            localStorageService.Save("UserName", session.UserName);
            localStorageService.Save("UserID", session.CusId.ToString());

            await ShowBranchViewModel();
        }

        protected override async Task RequestPasswordReset()
        {
            await navigationService.Navigate<ResetPasswordViewModel, ResetPasswordViewModelParameter>(new ResetPasswordViewModelParameter { UserName = UserName });
        }

        /// <summary>
        /// A finished sign-up fills in the new user's mobile number.
        /// </summary>
        protected override async Task RequestSignUp()
        {
            var result = await navigationService.Navigate<SignUpViewModel, SignUpParameter, SignUpResult>(new SignUpParameter());
            if (result?.User != null)
            {
                UserName = result.User.Mobile;
            }
        }

        public async Task ShowServiceDialog()
        {
            await navigationService.Navigate<CategoryDialogViewModel>();
        }

        public async Task ShowShowroomDialog()
        {
            await navigationService.Navigate<ShowroomDialogViewModel>();
        }

        public async Task ShowPromotionDialog()
        {
            await navigationService.Navigate<PromotionDialogViewModel>();
        }

        protected override void Cancel()
        {
            navigationService.Close(this);
        }
    }
}
