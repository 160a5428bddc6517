/*
 * Presents the showroom list inside a dialog with a three-entry switcher: the first entry opens
 * the category dialog, the third opens the promotion dialog, and the second has no command. All
 * loading and list behavior comes from ShowroomViewModel; this class only adds the switcher's
 * titles, icons, colors and commands. Each switch closes this dialog before opening the next.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using static PrilaVik.Mobile.Core.Services.LocalizationExtensions;

namespace PrilaVik.Mobile.Core.ViewModels
{
	public class ShowroomDialogViewModel : ShowroomViewModel
	{
		public ShowroomDialogViewModel(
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
	 IBrilanixService dataService) : base(websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, locatorService, navigationState, localStorageService, dataService)
		{
		}
		public override Task Initialize()
		{
			// base.Initialize runs up to its first await and returns its task; the flag is set
			// right after, and returning that same task lets callers still wait for the first
			// page.
			var task = base.Initialize();
			HasOverflowMenu = false;
			return task;
		}

		private MvxAsyncCommand firstCommand;
		private MvxAsyncCommand thirdCommand;

		public MvxAsyncCommand FirstCommand
		{
			get
			{
				// Created once on first read and reused afterwards; ThirdCommand follows the same
				// pattern.
				firstCommand = firstCommand ?? new MvxAsyncCommand(ShowServiceDialog);
				return firstCommand;
			}
		}

		public MvxAsyncCommand SecondCommand
		{
			get
			{
				return null; // Already in Showroom
			}
		}

		public MvxAsyncCommand ThirdCommand
		{
			get
			{
				thirdCommand = thirdCommand ?? new MvxAsyncCommand(ShowPromotionDialog);
				return thirdCommand;
			}
		}

		private string firstTitle;

		public string FirstTitle
		{
			get
			{
				// An unset or empty title falls back to the localized keyword, so assigning null
				// or an empty string restores the default on the next read; the other two titles
				// work the same way.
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
		/// All three icons share the default primary color.
		/// </summary>
		public Color FirstImageColor => AppColors.DefaultPrimaryColor;

		public Color SecondImageColor => AppColors.DefaultPrimaryColor;

		public Color ThirdImageColor => AppColors.DefaultPrimaryColor;


		public string FirstImagePath => "product_service.svg";

		public string SecondImagePath => "icon_location_finder.svg";

		public string ThirdImagePath => "gift_present.svg";

		public async Task ShowServiceDialog()
		{
			// This dialog finishes closing before the category dialog is opened;
			// ShowPromotionDialog keeps the same order.
			await navigationService.Close(this);
			await navigationService.Navigate<CategoryDialogViewModel>();
		}

		public async Task ShowPromotionDialog()
		{
			await navigationService.Close(this);
			await navigationService.Navigate<PromotionDialogViewModel>();
		}
	}
}
