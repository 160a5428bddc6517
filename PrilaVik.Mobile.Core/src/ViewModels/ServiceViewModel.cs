/*
 * Shows a paged list of services for one category. Prepare stores the category, Initialize builds
 * the header and loads the first page, and LoadMore appends later pages through the shared
 * LoadData path. Each page is fetched from the data service with the category id, turned into item
 * view models by the locator, and handed with its pagination data to the paging base class.
 * Returning to the screen reloads the list when another screen leaves a true flag in the shared
 * navigation state, and picking an item opens its details screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using static PrilaVik.Mobile.Core.Services.LocalizationExtensions;
using PrilaVik.Mobile.Core.Services;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class ServiceViewModel : PagingViewModelBase<CategoryDto, ServiceItemViewModel>
    {
        private readonly ILocatorService locatorService;
        private readonly INavigationState navigationState;
        private readonly IBrilanixService dataService;

        /// <summary>
        /// Set by Prepare before Initialize and read by LoadData; it may be null, in which case
        /// queries send type 0.
        /// </summary>
        private CategoryDto category;
        private string notFoundInfoText;
        private MvxCommand<ServiceItemViewModel> selectItemCommand;
        private NavigationHeaderViewModel navigationHeaderViewModel;
        private string nameTitle;
        private string priceTitle;

        protected override string ScreenName => AnalyticsConstants.ScreenNameService;
        /// <summary>
        /// Assigned in Initialize from the base class factory, so it is null until Initialize has
        /// run.
        /// </summary>
        public MvxAsyncCommand<ServiceItemViewModel> AppearingCommand { get; private set; }

        public string NotFoundInfoText
        {
            get => notFoundInfoText;
            set
            {
                notFoundInfoText = value;
                RaisePropertyChanged(() => NotFoundInfoText);
            }
        }

        public MvxCommand<ServiceItemViewModel> SelectItemCommand
        {
            get
            {
                // Built on first read and cached, so every binding gets the same command instance.
                selectItemCommand = selectItemCommand ?? new MvxCommand<ServiceItemViewModel>(SelectService);
                return selectItemCommand;
            }
        }

        public NavigationHeaderViewModel NavigationHeaderViewModel
        {
            get => navigationHeaderViewModel;
            set
            {
                navigationHeaderViewModel = value;
                RaisePropertyChanged(() => NavigationHeaderViewModel);
            }
        }

        public string NameTitle
        {
            get => nameTitle;
            set
            {
                nameTitle = value;
                RaisePropertyChanged(() => NameTitle);
            }
        }

        public string PriceTitle
        {
            get => priceTitle;
            set
            {
                priceTitle = value;
                RaisePropertyChanged(() => PriceTitle);
            }
        }

        public ServiceViewModel(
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
            IBrilanixService dataService) : base(websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, localStorageService)
        {
            this.locatorService = locatorService;
            this.navigationState = navigationState;
            this.dataService = dataService;
        }

        /// <summary>
        /// MvvmCross calls this with the navigation argument before Initialize; the category is
        /// only stored here.
        /// </summary>
        public override void Prepare(CategoryDto parameter)
        {
            category = parameter;
        }

        public override async Task Initialize()
        {
            IsLoading = true;
            HasOverflowMenu = false;

            AppearingCommand = CreateModelAppearingCommand();
            // The header receives a copy of Title as it stands now, so ReloadLocalization must
            // also write the localized title into the header.
            NavigationHeaderViewModel = new NavigationHeaderViewModel()
            {
                Title = Title,
                CancelCommand = CancelCommand,
                IsStandardToolbar = false,
            };

            await ReloadData();

            // The offline message appears only when no list exists after the first load and the
            // device is offline; a list that exists but is empty does not trigger it.
            if (ModelList == null && IsOffline)
            {
                ShowOfflineMessage = true;
            }
        }

        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // Another screen can leave a bool under this key to ask for a refresh. The value
            // decides whether to reload, and the key is removed either way, so each request is
            // handled once.
            if (navigationState.TryGetValue(CoreConstants.ServiceShouldReloadKey, out object shouldReload))
            {
                if ((bool)shouldReload)
                {
                    await ReloadData();
                }

                navigationState.Remove(CoreConstants.ServiceShouldReloadKey);
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Logged on every appearance, so returning to this screen counts as a new view.
            trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewScreen, ScreenName));
        }

        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();
            NameTitle = LocalizationConstants.Keyword.ServiceName.Localized();
            PriceTitle = LocalizationConstants.Keyword.ServicePrice.Localized();
            Title = LocalizationConstants.Keyword.Service.Localized();

            // Needs the header built in Initialize, because the header holds its own title string.
            NavigationHeaderViewModel.Title = Title;
            NotFoundInfoText = SiteMessageConstants.DefaultNoResultsMessage;
        }

        protected override string WebsitePath => "/";

        protected override void Cancel()
        {
            navigationService.Close(this);
        }

        /// <summary>
        /// Does not change CurrentPage itself; it requests whichever page CurrentPage holds when
        /// called.
        /// </summary>
        protected override async Task LoadMore()
        {
            await LoadData();
        }

        private async Task ReloadData()
        {
            // Clears the current items and rewinds to the first page, so the next fetch replaces
            // the list instead of appending to it.
            ModelList?.Clear();
            CurrentPage = DefaultFirstPage;

            await LoadData();
        }
        private async Task LoadData()
        {
            // The first page shows the full loading state, and later pages show only the spinner
            // at the bottom of the list.
            if (CurrentPage == DefaultFirstPage)
                IsLoading = true;
            else
                ShowBottomLoadingSpinner = true;

            try
            {
                // Type carries the category id, or 0 when Prepare received no category.
                var queryParams = new ServiceQueryParameters
                {
                    Page = CurrentPage,
                    PageSize = DefaultPageSize,
                    Type = category?.Id ?? 0,
                };

                var dataResult = await dataService.GetServiceCollection(queryParams);

                // A null result counts as a failed request and shows an error popup. The offline
                // message is raised only for the first page while offline, so a failed later page
                // keeps the items already shown.
                if (dataResult != null)
                {
                    AddModelList(await ConvertToViewModels(dataResult.Items), dataResult.Pagination);
                }
                else
                {
                    DisplayDataErrorPopup();

                    if (CurrentPage == DefaultFirstPage && IsOffline)
                    {
                        ShowOfflineMessage = true;
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception, including one raised while converting items, is logged and
                // reported in a popup instead of leaving the method.
                trackingService.TrackException(exception);
                DisplayDataErrorPopup(exception);
            }

            finally
            {
                // Runs after success, a null result and an exception alike, so no spinner stays on
                // screen.
                ClearLoadingSpinners();
                IsLoading = false;
            }
        }

        /// <summary>
        /// Converts items one at a time in server order and drops those whose view model could not
        /// be built, so a page of 20 items can yield fewer than 20 rows.
        /// </summary>
        private async Task<List<ServiceItemViewModel>> ConvertToViewModels(IList<ServiceDto> dataSource)
        {
            var viewModels = new List<ServiceItemViewModel>();
            foreach (var item in dataSource)
            {
                var viewModel = await ConvertToViewModel(item);
                if (viewModel != null)
                {
                    viewModels.Add(viewModel);
                }
            }

            return viewModels;
        }

        private async Task<ServiceItemViewModel> ConvertToViewModel(ServiceDto item)
        {
             // If the locator returns null, Prepare is skipped and ConvertToViewModels leaves this
             // item out.
             ServiceItemViewModel viewModel = locatorService.Construct<ServiceItemViewModel>();
             viewModel?.Prepare(item);
             return viewModel;
        }

        public virtual async void SelectService(ServiceItemViewModel itemViewModel)
        {
            // Passes the item's service object to the details screen as its navigation parameter;
            // a null item throws here.
            await navigationService.Navigate<ServiceDto>(typeof(ServiceDetailsViewModel), itemViewModel.Service);
        }
    }
}
