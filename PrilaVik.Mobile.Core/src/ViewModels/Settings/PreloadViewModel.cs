/*
 * Chooses the first real screen at app start: it loads the remote settings, checks whether a user
 * is authenticated, and navigates to the main screen or to sign-in with the Home tab preselected.
 * Initialize starts this decision without awaiting it and returns a completed task at once. A
 * failure is tracked and handed to HandleDecisionErrorAsync, which shows either a plain error
 * alert or a Retry alert that runs the whole decision again. Each attempt is bracketed by a
 * profiler start and stop under the same label.
 */
using System;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Utils;

namespace PrilaVik.Mobile.Core.ViewModels.Settings
{
    using PrilaVik.Mobile.Core.ViewModels.Account;
    using PrilaVik.Mobile.Core.ViewModels.Base;
    using PrilaVik.Mobile.Core.ViewModels.Menu;
    using MvvmCross.Navigation;

    public class PreloadViewModel : Base.ViewModelBase
    {
        #region Services

        private readonly IAuthenticationService authenticationService;

        #endregion Services

        #region Constructor

        public PreloadViewModel(IAuthenticationService authenticationService, 
                                IWebsiteService websiteService,
                                IAppConfigurationService appConfigurationService,
                                ITrackingService trackingService,
                                IClientService clientService,
                                IDeviceService deviceService,
                                INetworkService networkService,
                                IPlatformService platformService,
                                IMvxNavigationService navigationService,
                                ILocalStorageService localStorageService) : base(websiteService,
                                                                                 appConfigurationService,
                                                                                 trackingService,
                                                                                 clientService,
                                                                                 deviceService,
                                                                                 networkService,
                                                                                 platformService,
                                                                                 navigationService,
                                                                                 localStorageService)
        {
            this.authenticationService = authenticationService;

            // The offline banner is turned off for this screen, so connection problems show up
            // through the error alerts below instead.
            HasOfflineBanner = false;
        }

        #endregion Constructor

        #region Methods

        public override Task Initialize()
        {
            //We don't want the preload screen to display
            //the offline banner but the retry banner if the result
            //of DecideWhatToPresentAsync is an exception
            DecideWhatToPresentAsync();
            // The returned task is already complete, so navigation from this screen does not wait
            // for the decision; exceptions are caught inside DecideWhatToPresentAsync.
            return Task.FromResult(true);
        }

        private async Task DecideWhatToPresentAsync()
        {
            try
            {
                Profiler.Start("Core > PreloadViewModel > DecideWhatToPresentAsync");

                // IsLoading is cleared before navigating on success, and by
                // HandleDecisionErrorAsync on failure.
                IsLoading = true;

                networkService.IsOnline();

                // Remote settings are loaded before the authentication check, and a throw from
                // either call skips navigation and goes to the catch.
                await appConfigurationService.LoadRemoteSettings();

                bool isAuthenticated = await authenticationService.IsAuthenticatedAsync();

                IsLoading = false;

                if (isAuthenticated)
                {
                    await navigationService.Navigate(typeof(MainViewModel));
                }
                else
                {
                    var authenticationParameter = new AuthenticationParameter { SelectedTabAfterSignIn = TabIndex.Home };
                    // Unauthenticated users go to sign-in with Home as the tab to show afterwards.
                    await navigationService.Navigate<AuthenticationParameter>(typeof(SignInViewModel), authenticationParameter);
                }
            }
            catch (Exception exception)
            {
                trackingService.TrackException(exception);
                // A retry runs inside this catch, so the outer profiler Stop happens only after
                // the nested attempt, with its own Start and Stop, has finished.
                await HandleDecisionErrorAsync();
            }
            finally
            {
                Profiler.Stop("Core > PreloadViewModel > DecideWhatToPresentAsync");
            }
        }

        private async Task HandleDecisionErrorAsync()
        {
            IsLoading = false;

            // Without the static domain the user only gets a message with no retry, and no
            // navigation happens from here.
            if (!appConfigurationService.ShouldUseStaticDomain)
            {
                platformService.DisplayNoResultAlert("Error", "Something went wrong.", "OK");

                return;
            }

            var action = await platformService.DisplayAlertAsync("Error", "There was an error communicating with the server.", "Retry", null);
            // Retry is the alert's OK button and no cancel label is given; choosing it runs the
            // full decision again, and each new failure shows this alert again.
            if (action == AlertAction.Ok)
            {
                await DecideWhatToPresentAsync();
            }
        }

        #endregion Methods
    }
}
