/*
 * Shows a paged list of showrooms. Initialize builds the header and loads the first page, and
 * LoadMore appends further pages through the same LoadData path. Each page is fetched from the
 * data service, turned into item view models by the locator, and handed with its pagination data
 * to the paging base class. When the screen reappears, a true flag left in the shared navigation
 * state forces a full reload.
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
    public class ShowroomViewModel : PagingViewModelBase<ShowroomDto, ShowroomItemViewModel>
    {
        private readonly ILocatorService locatorService;
        private readonly INavigationState navigationState;
        private readonly IBrilanixService dataService;

        private string notFoundInfoText;
        private MvxCommand<ShowroomItemViewModel> selectItemCommand;
        private NavigationHeaderViewModel navigationHeaderViewModel;
        private string nameTitle;
        private string codeTitle;

        protected override string ScreenName => AnalyticsConstants.ScreenNameShowroom;
        /// <summary>
        /// Assigned in Initialize from the base class factory, so it stays null until Initialize
        /// has run.
        /// </summary>
        public MvxAsyncCommand<ShowroomItemViewModel> AppearingCommand { get; private set; }

        public string NotFoundInfoText
        {
            get => notFoundInfoText;
            set
            {
                notFoundInfoText = value;
                RaisePropertyChanged(() => NotFoundInfoText);
            }
        }

        public MvxCommand<ShowroomItemViewModel> SelectItemCommand
        {
            get
            {
                // Built on first read and cached, so every binding gets the same instance.
                selectItemCommand = selectItemCommand ?? new MvxCommand<ShowroomItemViewModel>(SelectShowroom);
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

        public string CodeTitle
        {
            get => codeTitle;
            set
            {
                codeTitle = value;
                RaisePropertyChanged(() => CodeTitle);
            }
        }

        public ShowroomViewModel(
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

        public override async Task Initialize()
        {
            IsLoading = true;
            HasOverflowMenu = false;

            AppearingCommand = CreateModelAppearingCommand();
            // The header gets a copy of Title at this moment, which is why ReloadLocalization
            // writes the localized title into it separately.
            NavigationHeaderViewModel = new NavigationHeaderViewModel()
            {
                Title = Title,
                CancelCommand = CancelCommand,
                IsStandardToolbar = false,
            };

            await ReloadData();

            // Only a missing list while offline shows the offline message; an existing empty list
            // does not.
            if (ModelList == null && IsOffline)
            {
                ShowOfflineMessage = true;
            }
        }

        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // Another screen may store a bool under this key. A true value reloads from the first
            // page, and the key is removed whatever its value, so the request is consumed once.
            if (navigationState.TryGetValue(CoreConstants.ShowroomShouldReloadKey, out object shouldReload))
            {
                if ((bool)shouldReload)
                {
                    await ReloadData();
                }

                navigationState.Remove(CoreConstants.ShowroomShouldReloadKey);
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Sent on every appearance, so each return to the screen is tracked as a view.
            trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewScreen, ScreenName));
        }

        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();
            NameTitle = LocalizationConstants.Keyword.Name.Localized();
            // The code column heading comes from the Tel keyword.
            CodeTitle = LocalizationConstants.Keyword.Tel.Localized();
            Title = LocalizationConstants.Keyword.Showroom.Localized();

            // Requires the header created in Initialize, since it keeps its own copy of the title.
            NavigationHeaderViewModel.Title = Title;
            NotFoundInfoText = SiteMessageConstants.DefaultNoResultsMessage;
        }

        protected override string WebsitePath => "/";

        protected override void Cancel()
        {
            navigationService.Close(this);
        }

        /// <summary>
        /// Leaves CurrentPage as it is and fetches whichever page it holds.
        /// </summary>
        protected override async Task LoadMore()
        {
            await LoadData();
        }

        private async Task ReloadData()
        {
            // Emptying the list and rewinding the page makes the following load replace the
            // contents rather than append.
            ModelList?.Clear();
            CurrentPage = DefaultFirstPage;

            await LoadData();
        }
        private async Task LoadData()
        {
            // Only the first page uses the full loading state; later pages show a spinner under
            // the list.
            if (CurrentPage == DefaultFirstPage)
                IsLoading = true;
            else
                ShowBottomLoadingSpinner = true;

            try
            {
                // Unlike the service list, this query has no category; only the page and page size
                // change between calls.
                var queryParams = new ShowroomQueryParameters
                {
                    Page = CurrentPage,
                    PageSize = DefaultPageSize,
                    SRID = Guid.Empty,
                };

                var dataResult = await dataService.GetShowroomCollection(queryParams);

                // A null result shows an error popup, and the offline message only for a first
                // page loaded while offline, so items from earlier pages stay visible.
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
                // Exceptions from the request or from conversion are logged and shown in a popup
                // rather than propagated.
                trackingService.TrackException(exception);
                DisplayDataErrorPopup(exception);
            }

            finally
            {
                // Clears both spinners on every path, whether the load succeeded, returned null or
                // threw.
                ClearLoadingSpinners();
                IsLoading = false;
            }
        }

        /// <summary>
        /// Items are converted in order, one after another, and any whose view model comes back
        /// null are skipped, so the result can be shorter than the page.
        /// </summary>
        private async Task<List<ShowroomItemViewModel>> ConvertToViewModels(IList<ShowroomDto> dataSource)
        {
            var viewModels = new List<ShowroomItemViewModel>();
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

        private async Task<ShowroomItemViewModel> ConvertToViewModel(ShowroomDto item)
        {
             // When the locator yields null, Prepare is not called and the caller drops the item.
             ShowroomItemViewModel viewModel = locatorService.Construct<ShowroomItemViewModel>();
             viewModel?.Prepare(item);
             return viewModel;
        }

        private async void SelectShowroom(ShowroomItemViewModel itemViewModel)
        {
        }
    }
}
