/*
 * Loads the signed-in user's remaining products one page at a time and wraps each DTO in a
 * ProductItemViewModel for a two-column list. The columns get localized headers from NameTitle and
 * QuantityTitle. Unlike a date-filtered list, there is no range and no overflow menu, so
 * Initialize goes straight to the first load. ReloadData resets to the first page, and LoadMore
 * continues from the current page. Both go through LoadData, which queries by page and stored user
 * id. ViewAppearing reloads once when the shared navigation state carries this screen's reload
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels {
    public class ProductViewModel : PagingViewModelBase<ProductDto, ProductItemViewModel> {
        private readonly ILocatorService locatorService;
        private readonly INavigationState navigationState;
        private readonly IBrilanixService dataService;

        protected override string ScreenName => AnalyticsConstants.ScreenNameProduct;
        public MvxAsyncCommand<ProductItemViewModel> AppearingCommand { get; private set; }

        private string notFoundInfoText;

        public string NotFoundInfoText {
            get => notFoundInfoText;
            set {
                notFoundInfoText = value;
                RaisePropertyChanged(() => NotFoundInfoText);
            }
        }

        private MvxCommand<ProductItemViewModel> selectItemCommand;

        public MvxCommand<ProductItemViewModel> SelectItemCommand => selectItemCommand ?? (selectItemCommand = new MvxCommand<ProductItemViewModel>(SelectProduct));

        private NavigationHeaderViewModel navigationHeaderViewModel;
        /// <summary>
        /// Column header texts, filled on each localization reload.
        /// </summary>
        private string nameTitle;
        private string quantityTitle;

        public NavigationHeaderViewModel NavigationHeaderViewModel {
            get => navigationHeaderViewModel;
            set {
                navigationHeaderViewModel = value;
                RaisePropertyChanged(() => NavigationHeaderViewModel);
            }
        }
        public string NameTitle {
            get => nameTitle;
            set {
                nameTitle = value;
                RaisePropertyChanged(() => NameTitle);
            }
        }
        public string QuantityTitle {
            get => quantityTitle;
            set {
                quantityTitle = value;
                RaisePropertyChanged(() => QuantityTitle);
            }
        }

        public ProductViewModel(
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
            // No overflow menu, so no filter choices are built for this screen.
            HasOverflowMenu = false;
            AppearingCommand = CreateModelAppearingCommand();
            // ReloadLocalization later writes this header's Title, so the header has to be created
            // first.
            NavigationHeaderViewModel = new NavigationHeaderViewModel {
                Title = Title,
                CancelCommand = CancelCommand,
                IsStandardToolbar = false
            };
            await ReloadData();
            // Offline is flagged only when no list exists after the first load. LoadData also sets
            // it when a first-page result is null.
            if((ModelList == null) && IsOffline) {
                ShowOfflineMessage = true;
            }
        }

        public override async void ViewAppearing() {
            base.ViewAppearing();

            // The key is removed after it is read, whatever its value, so it causes at most one
            // reload. A value that is not a bool makes the cast throw.
            if(navigationState.TryGetValue(CoreConstants.ProductShouldReloadKey, out object shouldReload)) {
                if((bool)shouldReload) {
                    await ReloadData();
                }

                navigationState.Remove(CoreConstants.ProductShouldReloadKey);
            }
        }

        public override void ViewAppeared() {
            base.ViewAppeared();
            trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewScreen, ScreenName));
        }

        protected override void ReloadLocalization() {
            base.ReloadLocalization();
            NameTitle = LocalizationConstants.Keyword.ServiceName.Localized();
            QuantityTitle = LocalizationConstants.Keyword.RemainQty.Localized();
            Title = LocalizationConstants.Keyword.ProductRemaining.Localized();
            // The header keeps its own copy of the title, so it is refreshed here alongside Title.
            NavigationHeaderViewModel.Title = Title;
            NotFoundInfoText = SiteMessageConstants.DefaultNoResultsMessage;
        }

        protected override string WebsitePath => "/";

        protected override void Cancel() {
            navigationService.Close(this);
        }

        /// <summary>
        /// Relies on the base class to hold the next CurrentPage, and the fetched items are added
        /// to those already shown.
        /// </summary>
        protected override async Task LoadMore() {
            await LoadData();
        }

        private async Task ReloadData() {
            // Clearing first makes the reloaded first page replace rather than extend the list.
            // The ?. allows for a list not yet created.
            ModelList?.Clear();
            CurrentPage = DefaultFirstPage;
            await LoadData();
        }

        private async Task LoadData() {
            // A first-page load shows the full loading state, while later pages show only the
            // bottom spinner. Both are cleared in finally.
            if(CurrentPage == DefaultFirstPage) {
                IsLoading = true;
            } else {
                ShowBottomLoadingSpinner = true;
            }
            try {
                var queryParam = new ProductQueryParameters {
                    Page = CurrentPage,
                    PageSize = DefaultPageSize,
                    CusId = localStorageService.LoadGuid("UserID")
                };

                GetProductResult result = await dataService.GetProductCollection(queryParam);

                // A null result triggers the error popup. The offline message appears only on the
                // first page, so rows already loaded stay on a failed later page.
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

        private async Task<List<ProductItemViewModel>> ConvertToViewModels(IList<ProductDto> dataSource) {
            var viewModels = new List<ProductItemViewModel>();
            // Sequential conversion keeps server order, and null view models from the locator are
            // left out.
            foreach(ProductDto item in dataSource) {
                var viewModel = await ConvertToViewModel(item);
                if(viewModel != null) {
                    viewModels.Add(viewModel);
                }
            }
            return viewModels;
        }

        private async Task<ProductItemViewModel> ConvertToViewModel(ProductDto item) {
            var viewModel = locatorService.Construct<ProductItemViewModel>();
            // When the locator returns null, Prepare is skipped and null is returned for the
            // caller to filter out.
            viewModel?.Prepare(item);
            return viewModel;
        }

        private async void SelectProduct(ProductItemViewModel itemViewModel) {
        }
    }
}
