/*
 * Extends the sign-in screen with three guest entries: service, showroom and promotion. Each has a
 * command, a title, an icon path and an icon color for the view to bind. Titles are filled lazily
 * from localization keywords and are rewritten whenever ReloadLocalization runs. After a
 * successful sign-in, ShowBranchViewModel raises every load flag in the shared navigation state
 * before moving on to the main screen. Each time the view appears, a one-shot flag under
 * LoginShouldReloadKey in that same state decides whether the texts are reloaded.
 */
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Settings;
using MvvmCross.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;
using Akavache;
using FFImageLoading.Helpers.Exif;
using MvvmCross.Views;
using System;
using MvvmCross.Commands;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using static PrilaVik.Mobile.Core.Services.Constants.LocalizationConstants;
using PrilaVik.Mobile.Core.Services;

namespace PrilaVik.Mobile.Core.ViewModels.Account
{
    public class LoginInViewModel : SignInViewModel
    {
        /// <summary>
        /// Created on the first read of FirstCommand and then kept, so every binding gets the same
        /// command instance. It runs ShowServiceDialog from SignInViewModel.
        /// </summary>
        private MvxAsyncCommand firstCommand;
        public MvxAsyncCommand FirstCommand
        {
            get
            {
                firstCommand = firstCommand ?? new MvxAsyncCommand(ShowServiceDialog);
                return firstCommand;
            }
        }

        /// <summary>
        /// Created lazily the same way and reused. It runs ShowShowroomDialog.
        /// </summary>
        private MvxAsyncCommand secondCommand;
        public MvxAsyncCommand SecondCommand
        {
            get
            {
                secondCommand = secondCommand ?? new MvxAsyncCommand(ShowShowroomDialog);
                return secondCommand;
            }
        }

        /// <summary>
        /// Created lazily the same way and reused. It runs ShowPromotionDialog.
        /// </summary>
        private MvxAsyncCommand thirdCommand;
        public MvxAsyncCommand ThirdCommand
        {
            get
            {
                thirdCommand = thirdCommand ?? new MvxAsyncCommand(ShowPromotionDialog);
                return thirdCommand;
            }
        }

        /// <summary>
        /// Read through FirstTitle, which fills it from the Service keyword while it is null or
        /// empty. Setting it to null or an empty string therefore doesn't stick: the next read
        /// replaces it with the Localized() text, and no change notification is raised for that
        /// fill.
        /// </summary>
        private string firstTitle;
        public string FirstTitle
        {
            get
            {
                if (string.IsNullOrEmpty(firstTitle))
                {
                    firstTitle = LocalizationConstants.Keyword.Service.Localized();
                }

                return firstTitle;
            }
            set
            {
                firstTitle = value;
                RaisePropertyChanged(() => FirstTitle);
            }
        }

        /// <summary>
        /// Filled the same lazy way as firstTitle, from the Showroom keyword.
        /// </summary>
        private string secondTitle;
        public string SecondTitle
        {
            get
            {
                if (string.IsNullOrEmpty(secondTitle))
                {
                    secondTitle = LocalizationConstants.Keyword.Showroom.Localized();
                }
                return secondTitle;
            }
            set
            {
                secondTitle = value;
                RaisePropertyChanged(() => SecondTitle);
            }
        }

        /// <summary>
        /// Filled the same lazy way as firstTitle, from the Promotion keyword.
        /// </summary>
        private string thirdTitle;
        public string ThirdTitle
        {
            get
            {
                if (string.IsNullOrEmpty(thirdTitle))
                {
                    thirdTitle = LocalizationConstants.Keyword.Promotion.Localized();
                }
                return thirdTitle;
            }
            set
            {
                thirdTitle = value;
                RaisePropertyChanged(() => ThirdTitle);
            }
        }

        /// <summary>
        /// All three icon colors return AppColors.DefaultPrimaryColor and never change, so they
        /// raise no notifications.
        /// </summary>
        public System.Drawing.Color FirstImageColor
        {
            get
            {
                return AppColors.DefaultPrimaryColor;
            }
        }

        public System.Drawing.Color SecondImageColor
        {
            get
            {
                return AppColors.DefaultPrimaryColor;
            }
        }

        public System.Drawing.Color ThirdImageColor
        {
            get
            {
                return AppColors.DefaultPrimaryColor;
            }
        }

        /// <summary>
        /// Icon file names for the three entries, in the same first, second and third order as the
        /// commands and titles.
        /// </summary>
        public string FirstImagePath
        {
            get
            {
                return "product_service.svg";
            }
        }

        public string SecondImagePath
        {
            get
            {
                return "icon_location_finder.svg";
            }
        }

        public string ThirdImagePath
        {
            get
            {
                return "gift_present.svg";
            }
        }

        /// <summary>
        /// Starts false and is only ever set true, by ReloadLocalization. Nothing here sets it
        /// back.
        /// </summary>
        private bool showReloadLocalization;
        public bool ShowReloadLocalization
        {
            get { return showReloadLocalization; }
            set
            {
                showReloadLocalization = value;
                RaisePropertyChanged(() => ShowReloadLocalization);
            }
        }

        public LoginInViewModel(ISessionService sessionService,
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
        /// Reached from AttemptSignIn in SignInViewModel once LoginAsync returns a session. Every
        /// key in CoreConstants.AllLoadKeys is set to true in the shared navigation state first, so
        /// the flags are already in place when ShowMainViewModel runs.
        /// </summary>
        protected override async Task ShowBranchViewModel()
        {
            foreach (var navigationKey in CoreConstants.AllLoadKeys)
            {
                navigationState.Set(navigationKey, true);
            }
            await ShowMainViewModel();
        }

        /// <summary>
        /// Runs the base reload first so the sign-in texts are refreshed. It then reassigns the
        /// three titles through their setters, which raise change notifications, unlike the lazy
        /// fill in the getters.
        /// </summary>
        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();
            FirstTitle = LocalizationConstants.Keyword.Service.Localized();
            SecondTitle = LocalizationConstants.Keyword.Showroom.Localized();
            ThirdTitle = LocalizationConstants.Keyword.Promotion.Localized();
            ShowReloadLocalization = true;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            object shouldReload;
            // The flag under LoginShouldReloadKey is consumed: it is removed whenever it is
            // present, true or false, so one request triggers at most one reload. The stored value
            // must be a boxed bool; null or any other type makes the cast throw.
            if (navigationState.TryGetValue(CoreConstants.LoginShouldReloadKey, out shouldReload))
            {
                navigationState.Remove(CoreConstants.LoginShouldReloadKey);
                if ((bool)shouldReload)
                {
                    ReloadLocalization();
                }
            }
        }
    }
}
