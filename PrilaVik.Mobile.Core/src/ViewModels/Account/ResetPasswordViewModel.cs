/*
 * Drives the forgot-password screen. It receives the user name from the sign-in screen, keeps the
 * reset button enabled only while that name has text, and sends the reset request through the
 * session service. Prompt and instruction texts are built once in Initialize. Sending first checks
 * connectivity, then tracks the event, and shows the spinner only if the request is still running
 * after two seconds.
 */
using System;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace PrilaVik.Mobile.Core.ViewModels.Account
{
    public class ResetPasswordViewModel : ViewModelBase<ResetPasswordViewModelParameter>
    {
        private readonly ISessionService sessionService;
        protected override string ScreenName => AnalyticsConstants.ScreenNameSignIn;
        /// <summary>
        /// The {0} slot takes the word "email" or "username" chosen in Initialize.
        /// </summary>
        private const string InstructionsStringTemplate = "Enter your {0} and we'll send you an email that will allow you to reset your password.";
        private string userName;
        /// <summary>
        /// Every set, including the one from Prepare, reruns SetButtonState, so ButtonEnabled
        /// follows the current text.
        /// </summary>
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
        private string instructionText;
        public string InstructionText
        {
            get => instructionText;
            set
            {
                instructionText = value;
                RaisePropertyChanged(() => InstructionText);
            }
        }
        private bool buttonEnabled;
        public bool ButtonEnabled
        {
            get => buttonEnabled;
            set
            {
                buttonEnabled = value;
                RaisePropertyChanged(() => ButtonEnabled);
            }
        }
        public ResetPasswordViewModel(IWebsiteService websiteService,
                                      IAppConfigurationService appConfigurationService,
                                      ITrackingService trackingService,
                                      IClientService clientService,
                                      IDeviceService deviceService,
                                      INetworkService networkService,
                                      IPlatformService platformService,
                                      IMvxNavigationService navigationService,
                                      ISessionService sessionService, 
                                      ILocalStorageService localStorageService)
            : base(websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, localStorageService)
        {
            this.sessionService = sessionService;
        }

        private void SetButtonState()
        {
            // Whitespace-only names count as empty: "  " disables the button, while "a" enables
            // it.
            ButtonEnabled = !string.IsNullOrWhiteSpace(userName);
        }

        private MvxAsyncCommand resetPasswordCommand;
        public MvxAsyncCommand ResetPasswordCommand
        {
            get
            {
                resetPasswordCommand = resetPasswordCommand ?? new MvxAsyncCommand(SendPasswordReset);
                return resetPasswordCommand;
            }
        }

        public override void Prepare(ResetPasswordViewModelParameter parameter)
        {
            // A null parameter gives a null UserName and so a disabled button. Assigning through
            // the property rather than the field keeps ButtonEnabled in step.
            UserName = parameter?.UserName;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewForgotPassword, ScreenName));
        }

        public override async Task Initialize()
        {
            // With the flag true, the prompt becomes "Enter Email" and the instruction reads
            // "Enter your email and we'll send you an email that will allow you to reset your
            // password."
            var isUsingEmailAsUsername = true;
            UserNamePromptText = isUsingEmailAsUsername ? "Enter Email" : "Enter Username";
            InstructionText = string.Format(InstructionsStringTemplate, isUsingEmailAsUsername ? "email" : "username");
        }

        protected override async void Cancel()
        {
            await navigationService.Close(this);
        }
        private async Task SendPasswordReset()
        {
            RefreshOnlineStatus();
            if (IsOffline)
            {
                DisplayOfflinePopup();
                return;
            }

            trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventForgotPassword, ScreenName));
            // Started without awaiting, so the delay runs alongside the request; DataLoaded is set
            // false on the next line, long before the 2000 ms pass. If the reset finishes in 800
            // ms, DataLoaded is already true when the delay ends and no spinner appears. If it
            // takes 3 s, the spinner shows at 2 s and the IsLoading = false below hides it.
            DisplaySpinnerAfterDelay(2000);
            DataLoaded = false;
            await sessionService.ResetPassword(UserName);
            DataLoaded = true;
            IsLoading = false;
        }

        protected async void DisplaySpinnerAfterDelay(int delay)
        {
            // The method is async void, so callers can't await it. It reads DataLoaded only after
            // the wait, so that flag, not the call itself, decides whether the spinner shows.
            await Task.Delay(delay);
            if (!DataLoaded)
            {
                IsLoading = true;
            }
        }

    }
}
