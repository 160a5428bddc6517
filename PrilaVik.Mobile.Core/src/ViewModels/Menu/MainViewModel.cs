/*
 * Root tab screen view model that takes an optional tab request in Prepare and applies it once: on
 * Android during Initialize, and on iOS after the first ViewAppearing opens the Home, customer and
 * Account screens. Initialize subscribes to sign-out messages; a message reporting an expired
 * refresh token drops the subscription and opens sign-in with a reset-stack bundle. The Show
 * methods open a tab's screen with the tab id in a bundle, and the customer and home paths first
 * require a stored bearer token. A navigation-state flag lets ViewAppearing re-run the Android tab
 * selection.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.API.Services.Messages;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Utils;

namespace PrilaVik.Mobile.Core.ViewModels.Menu
{
    public class MainViewModel : ViewModelBase<MainViewModelParameter>
    {
        /// <summary>
        /// Tab request from Prepare; set to null once a tab has been shown from it, so it is
        /// applied at most once.
        /// </summary>
        MainViewModelParameter parameter;
        readonly IMvxMessenger messenger;
        /// <summary>
        /// Kept so the subscription stays alive, since MvvmCross messenger subscriptions last only
        /// while their token is referenced, and so it can be disposed on expiry.
        /// </summary>
        MvxSubscriptionToken userSignedOutToken;
        readonly IAuthenticationService authenticationService;
        private readonly INavigationState navigationState;
        readonly ISecureStorageService secureStorageService;
        /// <summary>
        /// Guards the iOS setup so the three tab screens are opened only on the first
        /// ViewAppearing.
        /// </summary>
        bool isFirstLoad = true;

        public MainViewModel(IWebsiteService websiteService, IAppConfigurationService appConfigurationService,
                             ITrackingService trackingService, IClientService clientService,
                             IDeviceService deviceService, INetworkService networkService,
                             IPlatformService platformService, IMvxNavigationService navigationService,
                             IMvxMessenger messenger, IAuthenticationService authenticationService,
                             INavigationState navigationState, ISecureStorageService secureStorageService,
                             ILocalStorageService localStorageService) : base(websiteService, appConfigurationService,
                                                                              trackingService, clientService,
                                                                              deviceService, networkService,
                                                                              platformService, navigationService, localStorageService)
        {
            this.messenger = messenger;
            this.authenticationService = authenticationService;
            this.navigationState = navigationState;
            this.secureStorageService = secureStorageService;
        }

        public override async Task Initialize()
        {
            // Started here and stopped in ViewAppeared, timing the span from initialization to the
            // view being shown.
            Profiler.Start("Core > MainViewModel > Initialize to ViewAppeared");

            // Subscribing before awaiting base.Initialize means a sign-out message sent while base
            // initialization runs already reaches the handler.
            userSignedOutToken = messenger.Subscribe<UserSignedOutMessage>(UserSignedOutHandler);

            SelectBottomTabOnAndroid();
            await base.Initialize();
        }

        void SelectBottomTabOnAndroid()
        {
            if (deviceService.IsAndroid)
            {
                IsLoading = true;
                if (parameter != null)
                {
                    platformService.ShowTab(parameter.SelectedTab);
                    parameter = null;
                }
                IsLoading = false;
            }
        }

        public override void Prepare(MainViewModelParameter parameter)
        {
            this.parameter = parameter;
        }

        public override void ViewAppearing()
        {
            Profiler.Start("Core > MainViewModel > ViewAppearing");

            base.ViewAppearing();
            // The method contains no await, so its whole body runs before this call returns.
            SetupIOSBottomNavigation();

            // The flag is read once and then removed, so a reload request triggers at most one
            // Android tab selection; a stored false is removed without selecting.
            if (navigationState.TryGetValue(CoreConstants.MainShouldReloadKey, out var result))
            {
                if ((bool)result)
                {
                    SelectBottomTabOnAndroid();
                }

                navigationState.Remove(CoreConstants.MainShouldReloadKey);
            }

            Profiler.Stop("Core > MainViewModel > ViewAppearing");
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            Profiler.Stop("Core > MainViewModel > Initialize to ViewAppeared");
        }

        /// <summary>
        /// Wraps the tab id as the string value of key "Tab"; e.g. tabId 2 gives {"Tab": "2"}.
        /// </summary>
        static IMvxBundle MakeBundle(int tabId)
        {
            return new MvxBundle(new System.Collections.Generic.Dictionary<string, string> { { "Tab", tabId.ToString() } });
        }

        async Task SetupIOSBottomNavigation()
        {
            if (deviceService.IsIOS && isFirstLoad)
            {
                isFirstLoad = false;
                IsLoading = true;
                // These Navigate calls are not awaited, so all three are started back to back
                // before the tab request is checked.
                navigationService.Navigate(typeof(HomeViewModel));

                navigationService.Navigate(typeof(CustomerInformationViewModel));
                navigationService.Navigate(typeof(Account.AccountViewModel));

                if (parameter != null)
                {
                    // Only Account, the enum default or Customer are shown here; any other
                    // requested tab is neither shown nor cleared.
                    if (parameter.SelectedTab == TabIndex.Account ||
                        parameter.SelectedTab == default(TabIndex) ||
                        parameter.SelectedTab == TabIndex.Customer)
                    {
                        platformService.ShowTab(parameter.SelectedTab);
                        parameter = null;
                    }
                }
                IsLoading = false;
            }
        }

        public void ShowCustomerInformation(int tabId)
        {
            // With no stored bearer token, sign-in opens instead of the customer screen.
            if (string.IsNullOrEmpty(secureStorageService.Load("bearerToken")))
            {
                // After sign-in the home tab is requested, whatever tabId was passed.
                navigationService.Navigate<LoginInViewModel, AuthenticationParameter>(new AuthenticationParameter { SelectedTabAfterSignIn = TabIndex.Home });
                return;
            }
            navigationService.Navigate<CustomerInformationViewModel>(MakeBundle(tabId));
        }

        public void ShowHome(int tabId)
        {
            if (string.IsNullOrEmpty(secureStorageService.Load("bearerToken")))
            {
                navigationService.Navigate<LoginInViewModel, AuthenticationParameter>(new AuthenticationParameter { SelectedTabAfterSignIn = TabIndex.Home });
                return;
            }
            navigationService.Navigate<HomeViewModel>(MakeBundle(tabId));
        }

        public void ShowAccount(int tabId)
        {
            // No token check, unlike the home and customer paths, so the account screen opens
            // while signed out.
            navigationService.Navigate<Account.AccountViewModel>(MakeBundle(tabId));
        }

        public void GoBack()
        {
            navigationService.Close(this);
        }

        public async void ReloadCart()
        {
            await authenticationService.IsAuthenticatedAsync();
        }

        /// <summary>
        /// async void because the messenger takes an Action callback; exceptions from the awaited
        /// task go to the synchronization context, not to a caller.
        /// </summary>
        async void UserSignedOutHandler(UserSignedOutMessage userSignedOutMessage)
        {
            await DoUserSignedOutHandler(userSignedOutMessage);
        }

        /// <summary>
        /// Task-returning, so it can be awaited directly; messages that are null or lack an expired
        /// refresh token are ignored.
        /// </summary>
        protected async Task DoUserSignedOutHandler(UserSignedOutMessage userSignedOutMessage)
        {
            if (userSignedOutMessage != null && userSignedOutMessage.IsRefreshTokenExpired)
            {
                if (userSignedOutToken != null)
                {
                    // Disposed and nulled first so no further sign-out messages reach this
                    // instance, and a repeat call skips this block.
                    userSignedOutToken.Dispose();
                    userSignedOutToken = null;
                }

                var loginParameter = new AuthenticationParameter { DomainSelectButtonVisible = true, SelectedTabAfterSignIn = TabIndex.Home };

                await navigationService.Navigate<AuthenticationParameter>(typeof(LoginInViewModel), loginParameter, MakeResetStackParameter());
            }
        }
    }

    /// <summary>
    /// Navigation parameter naming the tab to show; an unset SelectedTab is the enum default, which
    /// the iOS setup accepts.
    /// </summary>
    public class MainViewModelParameter
    {
        public TabIndex SelectedTab { get; set; }
    }
}
