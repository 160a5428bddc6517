/*
 * Loads the signed-in user's orders one page at a time, limited to a date range picked from date
 * types that the data service supplies, and wraps each order DTO in an OrderItemViewModel for the
 * list. Initialize fetches the date types before the first load, because the query range is
 * computed from currentDateType. The overflow menu lists those date types, and choosing one resets
 * to the first page and reloads. LoadMore and ReloadData both go through LoadData, which builds
 * the query from CurrentPage and the stored user id. ViewAppearing reloads once when another
 * screen has left a reload flag in the shared navigation state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Helpers;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels {
    public class OrderViewModel : PagingViewModelBase<OrderDto, OrderItemViewModel> {
        private readonly ILocatorService locatorService;
        private readonly INavigationState navigationState;
        private readonly IBrilanixService dataService;
        /// <summary>
        /// Starts as a constant and is replaced in Initialize by the first fetched date type. It
        /// decides the query's TuNgay/DenNgay range and which overflow item shows as selected.
        /// </summary>
        private string currentDateType = CoreConstants.CurrentDateType;
        /// <summary>
        /// Null until the fetch in Initialize completes, so GetOverflowToolMenu checks for null and
        /// builds an empty menu before then.
        /// </summary>
        private List<CatalogTypeDto> dateTypes;

        protected override string ScreenName => AnalyticsConstants.ScreenNameOrder;
        public MvxAsyncCommand<OrderItemViewModel> AppearingCommand { get; private set; }

        private string notFoundInfoText;

        public string NotFoundInfoText {
            get => notFoundInfoText;
            set {
                notFoundInfoText = value;
                RaisePropertyChanged(() => NotFoundInfoText);
            }
        }

        private MvxCommand<OrderItemViewModel> selectItemCommand;

        /// <summary>
        /// Created on first read and reused after that.
        /// </summary>
        public MvxCommand<OrderItemViewModel> SelectItemCommand => selectItemCommand ?? (selectItemCommand = new MvxCommand<OrderItemViewModel>(SelectOrder));

        private NavigationHeaderViewModel navigationHeaderViewModel;

        public NavigationHeaderViewModel NavigationHeaderViewModel {
            get => navigationHeaderViewModel;
            set {
                navigationHeaderViewModel = value;
                RaisePropertyChanged(() => NavigationHeaderViewModel);
            }
        }

        public OrderViewModel(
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
            IBrilanixService dataService
        ) : base(
            websiteService,
            appConfigurationService,
            trackingService,
            clientService,
            deviceService,
            networkService,
            platformService,
            navigationService,
            localStorageService
        ) {
            this.locatorService = locatorService;
            this.navigationState = navigationState;
            this.dataService = dataService;
        }

        public override async Task Initialize() {
            IsLoading = true;
            HasOverflowMenu = true;
            AppearingCommand = CreateModelAppearingCommand();
            // ReloadLocalization writes this header's Title, so the header has to exist before
            // localization reloads.
            NavigationHeaderViewModel = new NavigationHeaderViewModel {
                Title = Title,
                CancelCommand = CancelCommand,
                OverflowCommand = OverflowMenuCommand,
                IsStandardToolbar = false
            };

            dateTypes = await dataService.GetDateTypes();

            // If the service returns no date types, currentDateType keeps its constant default.
            var defaultItem = dateTypes.FirstOrDefault();
            if(defaultItem != null) {
                currentDateType = defaultItem.Id;
            }
            await ReloadData();
            // Offline is only flagged when nothing loaded at all. LoadData also sets this flag in
            // its null-result path.
            if((ModelList == null) && IsOffline) {
                ShowOfflineMessage = true;
            }
        }

        public override async void ViewAppearing() {
            base.ViewAppearing();

            // The flag is removed whether it is true or false, so it triggers at most one reload.
            // The cast throws if the stored value is not a bool.
            if(navigationState.TryGetValue(CoreConstants.OrderShouldReloadKey, out object shouldReload)) {
                if((bool)shouldReload) {
                    await ReloadData();
                }

                navigationState.Remove(CoreConstants.OrderShouldReloadKey);
            }
        }

        public override void ViewAppeared() {
            base.ViewAppeared();
            trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewScreen, ScreenName));
        }

        protected override void ReloadLocalization() {
            base.ReloadLocalization();
            Title = LocalizationConstants.Keyword.TransactionHistory.Localized();
            // The header got its title as a copy at creation, so it has to be updated explicitly.
            NavigationHeaderViewModel.Title = Title;
            NotFoundInfoText = SiteMessageConstants.DefaultNoResultsMessage;
        }

        protected override string WebsitePath => "/";

        protected override void Cancel() {
            navigationService.Close(this);
        }
        
        /// <summary>
        /// Reuses LoadData with the CurrentPage held by the base class, and AddModelList adds the
        /// returned page to the existing rows.
        /// </summary>
        protected override async Task LoadMore() {
            await LoadData();
        }

        private async Task ReloadData() {
            // Clearing before the page reset makes the first page replace the old rows. The ?.
            // covers a list that was never created.
            ModelList?.Clear();
            CurrentPage = DefaultFirstPage;
            await LoadData();
        }

        private async Task LoadData() {
            // The first page shows the full loading state and later pages show only the bottom
            // spinner. The finally block clears both, even after an exception.
            if(CurrentPage == DefaultFirstPage) {
                IsLoading = true;
            } else {
                ShowBottomLoadingSpinner = true;
            }
            try {
                var queryParam = new OrderQueryParameters {
                    Page = CurrentPage,
                    PageSize = DefaultPageSize,
                    CusId = localStorageService.LoadGuid("UserID"),
                    TuNgay = DateTimeHelper.GetFromDate(currentDateType, DateTime.Today),
                    DenNgay = DateTimeHelper.GetToDate(currentDateType, DateTime.Today)
                };

                GetOrderResult result = await dataService.GetOrderCollection(queryParam);

                // A null result counts as a failure. The offline message appears only on the first
                // page, so a failed later page keeps the rows already shown.
                if(result != null) {
                    AddModelList(await ConvertToViewModels(result.Items), result.Pagination);
                } else {
                    DisplayDataErrorPopup();
                    if(CurrentPage == DefaultFirstPage && IsOffline) {
                        ShowOfflineMessage = true;
                    }
                }
            } catch(Exception exception) {
                trackingService.TrackException(exception);
                DisplayDataErrorPopup(exception);
            } finally {
                ClearLoadingSpinners();
                IsLoading = false;
            }
        }

        private async Task<List<OrderItemViewModel>> ConvertToViewModels(IList<OrderDto> dataSource) {
            var viewModels = new List<OrderItemViewModel>();
            // Converts the items one after another, so list order is kept. Items the locator
            // cannot construct are skipped, and an empty page gives an empty list.
            foreach(OrderDto item in dataSource) {
                var viewModel = await ConvertToViewModel(item);
                if(viewModel != null) {
                    viewModels.Add(viewModel);
                }
            }
            return viewModels;
        }

        private async Task<OrderItemViewModel> ConvertToViewModel(OrderDto item) {
            var viewModel = locatorService.Construct<OrderItemViewModel>();
            // If Construct returns null, Prepare is skipped and ConvertToViewModels drops the
            // item.
            viewModel?.Prepare(item);
            return viewModel;
        }

        private async void SelectOrder(OrderItemViewModel itemViewModel) {
        }

        protected override IToolMenu GetOverflowToolMenu() {
            var toolMenu = new ToolMenu {Items = new List<IToolMenuItem>()};
            if(dateTypes != null) {
                foreach(var item in dateTypes) {
                    // Each action captures its own item's Id, so picking a row reloads with that
                    // date type. IsSelected marks the row whose Id equals currentDateType.
                    toolMenu.Items.Add(new ToolMenuItem {Title = item.Title.Localized(), Action = () => ChangeDateType(item.Id), IsSelected = currentDateType.Equals(item.Id)});
                }
            }

            return toolMenu;
        }
        
        private async Task ChangeDateType(string key) {
            // The key is set before reloading so that LoadData computes the new range.
            this.currentDateType = key;
            await ReloadData();
        }
    }
}
