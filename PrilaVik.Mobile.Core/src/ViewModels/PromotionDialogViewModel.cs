/*
 * A dialog form of the promotion list that offers three labelled entries (service, showroom,
 * promotion), each with an SVG icon path and the default primary colour. All loading and paging
 * come from PromotionViewModel. The first two entries close this dialog and then open
 * CategoryDialogViewModel or ShowroomDialogViewModel. The third entry, which stands for the
 * current screen, has no command.
 */
using System.Threading.Tasks;
using System.Drawing;
using PrilaVik.Mobile.API.Data.Entities;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Utils;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class PromotionDialogViewModel : PromotionViewModel
    {
        private MvxAsyncCommand firstCommand;
        /// <summary>
        /// Built on first read and cached, so every binding gets the same command instance.
        /// Executing it runs ShowServiceDialog.
        /// </summary>
        public MvxAsyncCommand FirstCommand => (firstCommand) ?? (firstCommand = new MvxAsyncCommand(ShowServiceDialog));

        private MvxAsyncCommand secondCommand;
        public MvxAsyncCommand SecondCommand => (secondCommand) ?? (secondCommand = new MvxAsyncCommand(ShowShowroomDialog));

        /// <summary>
        /// Always null, so the third entry triggers nothing when bound.
        /// </summary>
        public MvxAsyncCommand ThirdCommand => null;

        private string firstTitle;
        public string FirstTitle
        {
            // When the stored title is null or empty, the getter localizes the Service keyword and
            // caches the result. Assigning null or an empty string through the setter therefore
            // makes the next read fall back to the localized text again.
            get
            {
                if (string.IsNullOrEmpty(firstTitle))
                {
                    firstTitle = LocalizationExtensions.Localized(LocalizationConstants.Keyword.Service);
                }
                return firstTitle;
            }
            set
            {
                firstTitle = value;
                RaisePropertyChanged(() => FirstTitle);
            }
        }

        private string secondTitle;
        public string SecondTitle
        {
            // Same lazy fallback as FirstTitle, using the Showroom keyword.
            get
            {
                if (string.IsNullOrEmpty(secondTitle))
                {
                    secondTitle = LocalizationExtensions.Localized(LocalizationConstants.Keyword.Showroom);
                }
                return secondTitle;
            }
            set
            {
                secondTitle = value;
                RaisePropertyChanged(() => SecondTitle);
            }
        }

        private string thirdTitle;
        public string ThirdTitle
        {
            // Same lazy fallback, using the Promotion keyword.
            get
            {
                if (string.IsNullOrEmpty(thirdTitle))
                {
                    thirdTitle = LocalizationExtensions.Localized(LocalizationConstants.Keyword.Promotion);
                }
                return thirdTitle;
            }
            set
            {
                thirdTitle = value;
                RaisePropertyChanged(() => ThirdTitle);
            }
        }

        public Color FirstImageColor => AppColors.DefaultPrimaryColor;
        public Color SecondImageColor => AppColors.DefaultPrimaryColor;
        public Color ThirdImageColor => AppColors.DefaultPrimaryColor;

        public string FirstImagePath => "product_service.svg";
        public string SecondImagePath => "icon_location_finder.svg";
        public string ThirdImagePath => "gift_present.svg";

        public PromotionDialogViewModel(IWebsiteService websiteService,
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
            IBrilanixService dataService) : base(websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, locatorService, navigationState, localStorageService, dataService)
        {
        }

        /// <summary>
        /// base.Initialize returns its task at its first incomplete await, so the flag is set while
        /// the first page may still be loading. Returning the base task instead of a new one lets
        /// callers still wait for that load to finish.
        /// </summary>
        public override Task Initialize()
        {
            var task = base.Initialize();
            HasOverflowMenu = false;
            return task;
        }

        /// <summary>
        /// The close is awaited before navigating, so the category dialog opens only after this one
        /// has been dismissed. ShowShowroomDialog follows the same order.
        /// </summary>
        public async Task ShowServiceDialog()
        {
            await navigationService.Close(this);
            await navigationService.Navigate<CategoryDialogViewModel>();
        }

        public async Task ShowShowroomDialog()
        {
            await navigationService.Close(this);
            await navigationService.Navigate<ShowroomDialogViewModel>();
        }
    }
}
