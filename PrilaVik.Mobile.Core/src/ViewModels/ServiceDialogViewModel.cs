/*
 * A dialog form of the service list that offers three labelled entries (service, showroom,
 * promotion), each with an SVG icon path and the default primary colour. All data work comes from
 * ServiceViewModel. The second and third entries close this dialog and then open
 * ShowroomDialogViewModel or PromotionDialogViewModel. The first entry, which stands for the
 * current screen, has no command.
 */
using System.Drawing;
using System.Threading.Tasks;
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
    public class ServiceDialogViewModel : ServiceViewModel
    {
        /// <summary>
        /// Always null, so the first entry triggers nothing when bound.
        /// </summary>
        public MvxAsyncCommand FirstCommand => null;

        private MvxAsyncCommand secondCommand;
        /// <summary>
        /// Both commands are built on first read and cached, so bindings keep one instance each.
        /// </summary>
        public MvxAsyncCommand SecondCommand => (secondCommand) ?? (secondCommand = new MvxAsyncCommand(ShowShowroomDialog));

        private MvxAsyncCommand thirdCommand;
        public MvxAsyncCommand ThirdCommand => (thirdCommand) ?? (thirdCommand = new MvxAsyncCommand(ShowPromotionDialog));
        
        private string firstTitle;
        public string FirstTitle
        {
            // When the stored title is null or empty, the getter localizes the Service keyword and
            // caches it. Setting null or an empty string makes the next read localize again.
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
            // Same lazy fallback, using the Showroom keyword.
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

        public ServiceDialogViewModel(IWebsiteService websiteService,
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
            IBrilanixService dataService) 
            : base(websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, locatorService, navigationState, localStorageService, dataService)
        {
        }

        /// <summary>
        /// The flag is set after base.Initialize returns its task, which may still be running.
        /// Returning that task lets callers await the base initialization.
        /// </summary>
        public override Task Initialize()
        {
            var task = base.Initialize();
            HasOverflowMenu = false;
            return task;
        }

        /// <summary>
        /// The close is awaited first, so the showroom dialog opens only after this one has been
        /// dismissed.
        /// </summary>
        public async Task ShowShowroomDialog()
        {
            await navigationService.Close(this);
            await navigationService.Navigate<ShowroomDialogViewModel>();
        }

        /// <summary>
        /// Same close-then-navigate order, opening the promotion dialog.
        /// </summary>
        public async Task ShowPromotionDialog()
        {
            await navigationService.Close(this);
            await navigationService.Navigate<PromotionDialogViewModel>();
        }
    }
}
