/*
 * Shows one card's details as a grouped list with a single cell. The card arrives through Prepare,
 * which MvvmCross calls before Initialize. Initialize then builds the cell view model, sets the
 * title and loads. Loading copies the voucher code into a reused item view model and replaces
 * Sections with a new one-group list so the view rebinds. ViewAppearing tracks a screen view and
 * reloads once when another screen has left a true CardDetailsShouldReloadKey flag in the shared
 * navigation state.
 */
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using System;
using System.Threading.Tasks;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Utils;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using PrilaVik.Mobile.Core.Services;
using static PrilaVik.Mobile.Core.Services.Constants.LocalizationConstants;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class CardDetailsViewModel : ViewModelBase<CardDto>
    {
		internal readonly ILocatorService locatorService;
        internal readonly INavigationState navigationState;
		private readonly IBrilanixService dataService;
		private CardDetailsItemViewModel cardDetailsItemViewModel;
		private ListViewGroupViewModel sections;
		public ListViewGroupViewModel Sections
		{ 
			get { return sections;  }
			set
			{ 
				sections = value;
				RaisePropertyChanged(() => Sections);
			}
		}

		private CardDto card;
		public CardDto Card
		{
			get { return card; }
			set
			{
				card = value;
				RaisePropertyChanged(() => Card);
			}
		}

        protected override string ScreenName => AnalyticsConstants.ScreenNameCustomer;

		public CardDetailsViewModel(
			IWebsiteService websiteService,
			IAppConfigurationService appConfigurationService,
			ITrackingService trackingService,
			IClientService clientService,
			IDeviceService deviceService,
			INetworkService networkService,
			IPlatformService platformService,
			IMvxNavigationService navigationService,
			ILocalStorageService localStorageService,
			ILocatorService locatorService,
			INavigationState navigationState,
			IBrilanixService dataService)
			: base(websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, localStorageService)
		{
			this.locatorService = locatorService;
			this.navigationState = navigationState;
			this.dataService = dataService;
		}

		public override async Task Initialize()
		{
			IsLoading = true;
			HasOverflowMenu = false;

			CreateViewModelsIfNeeded();

			ReloadLocalization();

			await LoadData();
		}

		protected override async void ReloadLocalization()
		{
			base.ReloadLocalization();
			// With no card the title falls back to the localized heading, and otherwise it shows
			// the card's voucher code.
			Title = Card == null ? Keyword.CardDetails.Localized() : Card.VoucherCode;
		}

		public override void Prepare(CardDto parameter)
		{
			Card = parameter;

		}

		public override void ViewAppearing()
		{
			base.ViewAppearing();

			//Track Screen
			trackingService.TrackEvent(new PrilaVik.Mobile.API.Services.Interfaces.AnalyticsEvent(AnalyticsConstants.EventViewScreen, ScreenName).WithProperty(AnalyticsConstants.EventViewScreen, this.Card?.VoucherCode));

			// The flag is removed whether it was true or false, so each reload request is served
			// only once. A stored value that is not a bool throws at the cast.
			if (this.navigationState.TryGetValue(CoreConstants.CardDetailsShouldReloadKey, out object cardShouldReload))
			{
				// LoadData is not awaited here, so ViewAppearing returns while the reload is still
				// running. Its exceptions are handled inside LoadData.
				if ((bool)cardShouldReload)
				{
					//reload
					this.LoadData();
				}

				this.navigationState.Remove(CoreConstants.CardDetailsShouldReloadKey);
			}
		}

		protected override void Cancel()
		{
			navigationService.Close(this);
		}

		/// <summary>
		/// Resets the failure flag and offline state first so each attempt starts fresh. A null
		/// card marks the load as failed without building a list, which leaves the previous
		/// Sections in place. Exceptions go to tracking and are not rethrown, and the finally block
		/// clears IsLoading on every path.
		/// </summary>
		public async Task LoadData()
		{
			DoesDataLoadingFailed = false;
			RefreshOnlineStatus();
			ShowOfflineMessage = IsOffline;
			try
			{
				Profiler.Start($"{nameof(CardDetailsViewModel)} -> {nameof(LoadData)}");

				if (this.Card == null)
				{
					DoesDataLoadingFailed = true;
					return;
				}

				await ReloadDataSourceAsync();
				return;
			}
			catch (Exception e)
			{
				trackingService.TrackException(e);
			}
			finally
			{
				IsLoading = false;
				Profiler.Stop($"{nameof(CardDetailsViewModel)} -> {nameof(LoadData)}");
			}
		}

		/// <summary>
		/// Contains no await, so it completes synchronously. The same item view model is reused and
		/// its properties update in place, while a new Sections object is built on each call. With
		/// no card the list stays empty.
		/// </summary>
		private async Task ReloadDataSourceAsync()
		{
			CreateViewModelsIfNeeded();
			var list = new MvvmCross.ViewModels.MvxObservableCollection<CellGroupViewModel>();


			if (this.Card != null)
			{
				this.cardDetailsItemViewModel.BarcodeDisplay = this.Card.VoucherCode;
				this.cardDetailsItemViewModel.NameDisplay = Keyword.CardDetailsMessage.Localized();

				list.Add(new CellGroupViewModel()
				{
					GroupTitle = string.Empty,
					Cells = new MvvmCross.ViewModels.MvxObservableCollection<object>()
					{
						this.cardDetailsItemViewModel
					}
				});
			}

			this.UpdateDataSource(list);
		}

		private void CreateItemViewModelIfNeeded()
		{
			if (this.cardDetailsItemViewModel != null)
			{
				return;
			}

			this.cardDetailsItemViewModel = new CardDetailsItemViewModel();
		}

		/// <summary>
		/// Virtual so a derived screen can create more view models. Initialize and each reload call
		/// it, and the null check keeps the first instance.
		/// </summary>
		public virtual void CreateViewModelsIfNeeded()
		{
			CreateItemViewModelIfNeeded();
		}

		public virtual void UpdateDataSource(MvvmCross.ViewModels.MvxObservableCollection<CellGroupViewModel> list)
		{
			this.Sections = new ListViewGroupViewModel()
			{
				SectionViewModels = list
			};
		}
    }
}
