/*
 * Holds the state and commands shared by sign-in screens: the credentials, localized prompts and
 * button texts, the privacy policy and terms of use links, and commands for sign-in, password
 * reset, sign-up, the two links and the language dialog. The sign-in, reset and sign-up commands
 * call virtual methods that do nothing here, so a subclass supplies the behavior behind the same
 * bindings. Every change to UserName or Password reruns SetButtonState. Initialize loads the
 * remote settings before reading the two URLs, and builds the agreement message only when both are
 * present.
 */
using System;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Settings;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using PrilaVik.Mobile.Core.Services.Constants;
using MvvmCross.Plugin.Messenger;
using Akavache;

namespace PrilaVik.Mobile.Core.ViewModels.Account
{
    public class SignInViewModelBase : AuthenticationViewModelBase
    {
        /// <summary>
        /// Assigning through UserName, as SignInViewModel does after sign-up, also updates
        /// SignInButtonEnabled.
        /// </summary>
        private string userName;
        public string UserName
        {
            get => userName;
            set
            {
                userName = value;
                RaisePropertyChanged(() => UserName);
                SetButtonState();
            }
        }

        /// <summary>
        /// Adds only the button-state update; storing the value is left to the base Password
        /// setter.
        /// </summary>
        public override string Password
        {
            get => base.Password;
            set
            {
                base.Password = value;
                SetButtonState();
            }
        }

        /// <summary>
        /// True only when both URLs from the app configuration are non-empty. It is set in
        /// Initialize.
        /// </summary>
        private bool isInfoMessageAvailable;
        public bool IsInfoMessageAvailable
        {
            get => isInfoMessageAvailable;
            set
            {
                isInfoMessageAvailable = value;
                RaisePropertyChanged(() => IsInfoMessageAvailable);
            }
        }

        private string userNamePromptText;
        public string UserNamePromptText
        {
            get => userNamePromptText;
            set
            {
                userNamePromptText = value;
                RaisePropertyChanged(() => UserNamePromptText);
            }
        }

        private string passwordPromptText;
        public string PasswordPromptText
        {
            get => passwordPromptText;
            set
            {
                passwordPromptText = value;
                RaisePropertyChanged(() => PasswordPromptText);
            }
        }

        private string signInButtonText;
        public string SignInButtonText
        {
            get => signInButtonText;
            set
            {
                signInButtonText = value;
                RaisePropertyChanged(() => SignInButtonText);
            }
        }


        private bool signInButtonEnabled;
        public bool SignInButtonEnabled
        {
            get => signInButtonEnabled;
            set
            {
                signInButtonEnabled = value;
                RaisePropertyChanged(() => SignInButtonEnabled);
            }
        }

        /// <summary>
        /// Lazily created and reused. Because the delegate binds to the virtual AttemptSignIn, it
        /// runs whatever override the concrete class provides.
        /// </summary>
        private MvxAsyncCommand signInCommand;
        public MvxAsyncCommand SignInCommand
        {
            get
            {
                signInCommand = signInCommand ?? new MvxAsyncCommand(AttemptSignIn);
                return signInCommand;
            }
        }

        private string forgotPasswordButtonText;
        public string ForgotPasswordButtonText
        {
            get => forgotPasswordButtonText;
            set
            {
                forgotPasswordButtonText = value;
                RaisePropertyChanged(() => ForgotPasswordButtonText);
            }
        }

        private MvxAsyncCommand resetPasswordCommand;
        /// <summary>
        /// Runs RequestPasswordReset; SignInViewModel overrides it to pass the current UserName on
        /// to ResetPasswordViewModel.
        /// </summary>
        public MvxAsyncCommand ResetPasswordCommand
        {
            get
            {
                resetPasswordCommand = resetPasswordCommand ?? new MvxAsyncCommand(RequestPasswordReset);
                return resetPasswordCommand;
            }
        }

        private string signUpButtonText;
        public string SignUpButtonText
        {
            get => signUpButtonText;
            set
            {
                signUpButtonText = value;
                RaisePropertyChanged(() => SignUpButtonText);
            }
        }

        private MvxAsyncCommand signUpCommand;
        /// <summary>
        /// Runs RequestSignUp. In SignInViewModel, a finished sign-up writes the new mobile number
        /// back into UserName.
        /// </summary>
        public MvxAsyncCommand SignUpCommand
        {
            get
            {
                signUpCommand = signUpCommand ?? new MvxAsyncCommand(RequestSignUp);
                return signUpCommand;
            }
        }

        private string privacyPolicyText;
        public string PrivacyPolicyText
        {
            get => privacyPolicyText;
            set
            {
                privacyPolicyText = value;
                RaisePropertyChanged(() => PrivacyPolicyText);
            }
        }

        private string termsOfUseText;
        public string TermsOfUseText
        {
            get => termsOfUseText;
            set
            {
                termsOfUseText = value;
                RaisePropertyChanged(() => TermsOfUseText);
            }
        }

        /// <summary>
        /// Copied from the configuration in Initialize for binding. The two link commands read the
        /// configuration directly instead.
        /// </summary>
        private string privacyPolicyUrl;
        public string PrivacyPolicyUrl
        {
            get => privacyPolicyUrl;
            set
            {
                privacyPolicyUrl = value;
                RaisePropertyChanged(() => PrivacyPolicyUrl);
            }
        }

        private string termsOfUseUrl;
        public string TermsOfUseUrl
        {
            get => termsOfUseUrl;
            set
            {
                termsOfUseUrl = value;
                RaisePropertyChanged(() => TermsOfUseUrl);
            }
        }

        /// <summary>
        /// The agreement sentence built in Initialize from the site message, with the two link
        /// texts inserted.
        /// </summary>
        private string informationText;
        public string InformationText
        {
            get => informationText;
            set
            {
                informationText = value;
                RaisePropertyChanged(() => InformationText);
            }
        }

        /// <summary>
        /// A plain MvxCommand, because OpenPrivacyPolicy and OpenTermsOfUse return void.
        /// </summary>
        private MvxCommand privacyPolicyCommand;
        public MvxCommand PrivacyPolicyCommand
        {
            get
            {
                privacyPolicyCommand = privacyPolicyCommand ?? new MvxCommand(OpenPrivacyPolicy);
                return privacyPolicyCommand;
            }
        }

        private MvxCommand termsOfUseCommand;
        public MvxCommand TermsOfUseCommand
        {
            get
            {
                termsOfUseCommand = termsOfUseCommand ?? new MvxCommand(OpenTermsOfUse);
                return termsOfUseCommand;
            }
        }

        /// <summary>
        /// Runs ShowLanguage, which is async void, so the command returns before the language
        /// dialog navigation finishes.
        /// </summary>
        private MvxCommand languageCommand;
        public MvxCommand LanguageCommand
        {
            get
            {
                languageCommand = languageCommand ?? new MvxCommand(ShowLanguage);
                return languageCommand;
            }
        }

        private string languageText;
        public string LanguageText
        {
            get => languageText;
            set
            {
                languageText = value;
                RaisePropertyChanged(() => LanguageText);
            }
        }

        public SignInViewModelBase(ISessionService sessionService,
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
        /// The base runs first, and LoadRemoteSettings is awaited before the URL properties are
        /// read, so the check sees whatever that load provided. SetButtonState then recomputes the
        /// button from credentials that are already present.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            await appConfigurationService.LoadRemoteSettings();
            SetButtonState();
            IsInfoMessageAvailable = !string.IsNullOrEmpty(appConfigurationService.PrivacyPolicyUrl) && !string.IsNullOrEmpty(appConfigurationService.TermsOfUseUrl);
            if(IsInfoMessageAvailable)
            {
                PrivacyPolicyUrl = appConfigurationService.PrivacyPolicyUrl;
                TermsOfUseUrl = appConfigurationService.TermsOfUseUrl;
                PrivacyPolicyText = LocalizationConstants.Keyword.PrivacyPolicy.Localized();
                TermsOfUseText = LocalizationConstants.Keyword.TermsOfUse.Localized();
                // GetSiteMessage is given the message name and a default text. The returned text
                // is used as a format string whose {0} receives PrivacyPolicyText and whose {1}
                // receives TermsOfUseText. A placeholder above {1} in that text would make
                // string.Format throw a FormatException.
                InformationText = string.Format((await websiteService.GetSiteMessage(SiteMessageConstants.NameMobileAppSignInAgreement,
                                                                                     SiteMessageConstants.DefaultMobileAppSignInAgreement)),
                                                 PrivacyPolicyText,
                                                 TermsOfUseText);
            }
        }

        /// <summary>
        /// Base texts are set first, then this screen's prompts and button labels. LoginInViewModel
        /// extends this again with its three titles.
        /// </summary>
        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();
            UserNamePromptText = LocalizationConstants.Keyword.Mobile.Localized();
            PasswordPromptText = LocalizationConstants.Keyword.Password.Localized();
            SignInButtonText = LocalizationConstants.Keyword.SignIn.Localized();
            CancelButtonText = LocalizationConstants.Keyword.Cancel.Localized();
            ForgotPasswordButtonText = LocalizationConstants.Keyword.ForgotPassword.Localized();
            SignUpButtonText = LocalizationConstants.Keyword.SignUp.Localized();
            LanguageText = LocalizationConstants.Keyword.Languages.Localized();
        }

        /// <summary>
        /// Each of these three defaults completes at once and does nothing, so a screen that
        /// doesn't override them gets inert buttons. SignInViewModel overrides all three.
        /// </summary>
        protected virtual Task AttemptSignIn()
        {
            return Task.FromResult(true);
        }
        protected virtual Task RequestPasswordReset()
        {
            return Task.FromResult(true);
        }
        protected virtual Task RequestSignUp()
        {
            return Task.FromResult(true);
        }

        protected void SetButtonState()
        {
            // Both fields must contain a non-whitespace character: user "abc" with password "  "
            // leaves the button disabled, and so does a null user name.
            SignInButtonEnabled = !string.IsNullOrWhiteSpace(userName) && !string.IsNullOrWhiteSpace(Password);
        }

        /// <summary>
        /// Tracks the view event before opening the link. The URL is read from the configuration
        /// service at the moment of the tap, not from the PrivacyPolicyUrl property.
        /// </summary>
        private void OpenPrivacyPolicy()
        {
            trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewPrivacyPolicy, ScreenName));
            platformService.DisplayUrl(appConfigurationService.PrivacyPolicyUrl);
        }

        /// <summary>
        /// Same order as OpenPrivacyPolicy: track first, then open the terms of use URL read from
        /// the configuration service.
        /// </summary>
        private void OpenTermsOfUse()
        {
            trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewTermsOfUse, ScreenName));
            platformService.DisplayUrl(appConfigurationService.TermsOfUseUrl);
        }
        /// <summary>
        /// Declared async void so it fits the synchronous MvxCommand; the navigation to the
        /// languages dialog is awaited inside.
        /// </summary>
        public async void ShowLanguage()
        {
            await navigationService.Navigate<LanguagesDialogViewModel>();
        }
   }
}
