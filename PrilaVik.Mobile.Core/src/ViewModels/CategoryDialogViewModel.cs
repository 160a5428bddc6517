/*
 * Runs the category list as a dialog. It inherits paging and loading from CategoryViewModel and
 * turns on dialog mode, so a picked category opens the service dialog instead of the full service
 * screen. It also supplies three action slots with titles, icons and colours. The first slot has
 * no command, while the second and third close this dialog and then open the showroom or promotion
 * dialog. Titles fall back to localized defaults whenever they are empty.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class CategoryDialogViewModel : CategoryViewModel
    {
        #region Private fields

        private MvxAsyncCommand secondCommand;
        private MvxAsyncCommand thirdCommand;
        private string firstTitle;
        private string secondTitle;
        private string thirdTitle;

        #endregion

        #region Properties

        /// <summary>
        /// Hides the inherited member. Reads through this type get null, so the first slot has no
        /// action.
        /// </summary>
        public new MvxAsyncCommand FirstCommand => null;

        /// <summary>
        /// Built lazily on first read and reused afterwards.
        /// </summary>
        public MvxAsyncCommand SecondCommand => secondCommand ?? (secondCommand = new MvxAsyncCommand(ShowShowroomDialog));

        public MvxAsyncCommand ThirdCommand => thirdCommand ?? (thirdCommand = new MvxAsyncCommand(ShowPromotionDialog));

        /// <summary>
        /// Read lazily: an empty or null value is replaced by the localized Category text on the
        /// next get. Setting an empty string therefore restores the default instead of blanking the
        /// title.
        /// </summary>
        public string FirstTitle
        {
            get
            {
                if (string.IsNullOrEmpty(firstTitle))
                {
                    firstTitle = LocalizationConstants.Keyword.Category.Localized();
                }
                return firstTitle;
            }
            set
            {
                firstTitle = value;
                RaisePropertyChanged(() => FirstTitle);
            }
        }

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
        /// These hiding members give all three icons the same default primary colour and fixed
        /// image files.
        /// </summary>
        public new Color FirstImageColor => AppColors.DefaultPrimaryColor;

        public new Color SecondImageColor => AppColors.DefaultPrimaryColor;

        public new Color ThirdImageColor => AppColors.DefaultPrimaryColor;

        public new string FirstImagePath => "product_service.svg";

        public new string SecondImagePath => "icon_location_finder.svg";

        public new string ThirdImagePath => "gift_present.svg";

        #endregion

        #region Constructors

        public CategoryDialogViewModel(
            IWebsiteService websiteService,
            IAppConfigurationService appConfigurationService,
            ITrackingService trackingService,
            IClientService clientService,
            IDeviceService deviceService,
            INetworkService networkService,
            IPlatformService platformService,
            IMvxNavigationService navigationService,
            ILocatorService locatorService,
            INavigationState navigationState,
            ILocalStorageService localStorageService,
            IBrilanixService dataService) : base(
            websiteService,
            appConfigurationService,
            trackingService,
            clientService,
            deviceService,
            networkService,
            platformService,
            navigationService,
            locatorService,
            navigationState,
            localStorageService,
            dataService)
        {
        }

        #endregion

        /// <summary>
        /// The base Initialize runs until its first await before the task is returned.
        /// HasOverflowMenu is therefore set here while the data may still be loading.
        /// </summary>
        public override Task Initialize()
        {
            var task = base.Initialize();
            HasOverflowMenu = false;
            return task;
        }

        /// <summary>
        /// Closing first and then navigating replaces this dialog with the showroom dialog instead
        /// of stacking the two.
        /// </summary>
        public async Task ShowShowroomDialog()
        {
            await navigationService.Close(this);
            await navigationService.Navigate<ShowroomDialogViewModel>();
        }

        public async Task ShowPromotionDialog()
        {
            await navigationService.Close(this);
            await navigationService.Navigate<PromotionDialogViewModel>();
        }

        /// <summary>
        /// Switches SelectCategory in the base class to navigate to ServiceDialogViewModel.
        /// </summary>
        public override bool IsDialog => true;
    }
}
