/*
 * Shows the current user's cards as a paged list, with the total of the loaded cards' prices in
 * the header hint. Initialize builds the header and loads the first page. LoadMore fetches the
 * following pages through LoadData, while ReloadData clears the list and starts again from the
 * first page. LoadData sends each page's DTOs through ConvertToViewModels before handing them to
 * the paging base class. A one-shot flag in the shared navigation state can make the list reload
 * when the screen reappears, and selecting a card opens its details screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Models.Parameters;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class CardViewModel : PagingViewModelBase<CardDto, CardItemViewModel>
    {
        #region Private fields

        private readonly ILocatorService locatorService;
        private readonly INavigationState navigationState;
        /// <summary>
        /// Source of card pages; every page request goes through GetCardCollection.
        /// </summary>
        private readonly IBrilanixService dataService;
        private string notFoundInfoText;
        private MvxCommand<CardItemViewModel> selectItemCommand;
        private NavigationHeaderViewModel navigationHeaderViewModel;
        private string codeTitle;
        private string remainTitle;
        private string takeItTitle;

        #endregion

        #region Properties

        protected override string ScreenName => AnalyticsConstants.ScreenNameCard;

        /// <summary>
        /// Stays null until Initialize assigns it, so a binding read before then gets no command.
        /// </summary>
        public MvxAsyncCommand<CardItemViewModel> AppearingCommand { get; private set; }

        public string NotFoundInfoText
        {
            get => notFoundInfoText;
            set
            {
                notFoundInfoText = value;
                RaisePropertyChanged(() => NotFoundInfoText);
            }
        }

        /// <summary>
        /// Built on first read and reused afterwards, so bindings always see the same command
        /// instance.
        /// </summary>
        public MvxCommand<CardItemViewModel> SelectItemCommand => selectItemCommand ?? (selectItemCommand = new MvxCommand<CardItemViewModel>(SelectCard));

        public NavigationHeaderViewModel NavigationHeaderViewModel
        {
            get => navigationHeaderViewModel;
            set
            {
                navigationHeaderViewModel = value;
                RaisePropertyChanged(() => NavigationHeaderViewModel);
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

        public string RemainTitle
        {
            get => remainTitle;
            set
            {
                remainTitle = value;
                RaisePropertyChanged(() => RemainTitle);
            }
        }

        public string TakeItTitle
        {
            get => takeItTitle;
            set
            {
                takeItTitle = value;
                RaisePropertyChanged(() => TakeItTitle);
            }
        }
        #endregion

        #region Constructors

        public CardViewModel(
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
            localStorageService)
        {
            this.locatorService = locatorService;
            this.navigationState = navigationState;
            this.dataService = dataService;
        }

        #endregion


        /// <summary>
        /// Order matters here: the header must exist before ReloadData, because LoadData's finally
        /// block writes the total into it.
        /// </summary>
        public override async Task Initialize()
        {
            IsLoading = true;
            HasOverflowMenu = false;
            AppearingCommand = CreateModelAppearingCommand();

            NavigationHeaderViewModel = new NavigationHeaderViewModel { Title = Title, CancelCommand = CancelCommand, IsStandardToolbar = false };

            await ReloadData();

            // The offline message is shown only when nothing was loaded and the device reports
            // being offline.
            if (ModelList == null && IsOffline)
            {
                ShowOfflineMessage = true;
            }
        }
        /// <summary>
        /// Lets another screen ask for a refresh by storing a bool under CardShouldReloadKey before
        /// this screen shows again.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            if (navigationState.TryGetValue(CoreConstants.CardShouldReloadKey, out object shouldReload))
            {
                if ((bool)shouldReload)
                {
                    await ReloadData();
                }

                // The key is removed whether the value was true or false, so each request triggers
                // at most one reload.
                navigationState.Remove(CoreConstants.CardShouldReloadKey);
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewScreen, ScreenName));
        }

        /// <summary>
        /// ReloadLocalization writes NavigationHeaderViewModel.Title without a null check, so it
        /// relies on Initialize having created the header first.
        /// </summary>
        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();

            CodeTitle = LocalizationConstants.Keyword.CardCode.Localized();
            RemainTitle = LocalizationConstants.Keyword.Remain.Localized();
            TakeItTitle = LocalizationConstants.Keyword.TakeIt.Localized();
            Title = LocalizationConstants.Keyword.Card.Localized();
            NavigationHeaderViewModel.Title = Title;

            NotFoundInfoText = SiteMessageConstants.DefaultNoResultsMessage;
        }

        protected override string WebsitePath { get { return "/"; } }

        protected override void Cancel()
        {
            navigationService.Close(this);
        }

        protected override async Task LoadMore()
        {
            await LoadData();
        }

        /// <summary>
        /// Clearing the list and resetting to DefaultFirstPage makes LoadData treat the request as
        /// a fresh first-page load, which shows the full-screen spinner.
        /// </summary>
        private async Task ReloadData()
        {
            ModelList?.Clear();
            CurrentPage = DefaultFirstPage;
            await LoadData();
        }

        /// <summary>
        /// Fetches the page in CurrentPage, appends the converted items, recomputes the total and
        /// updates the header hint. Errors are reported in a popup and are not rethrown.
        /// </summary>
        private async Task LoadData()
        {
            // The first page uses the full-screen loading state, and later pages use the bottom
            // spinner. The finally block clears both.
            if (CurrentPage == DefaultFirstPage)
            {
                IsLoading = true;
            }
            else
            {
                ShowBottomLoadingSpinner = true;
            }

            // Stays 0 if the request returns null or throws, so the hint then shows no total.
            decimal? total = 0;

            try
            {
                // Passes the GUID stored under "UserID" as CusId, so the query is tied to the
                // locally saved user.
                var queryParameters = new CardQueryParameters
                {
                    Page = CurrentPage,
                    PageSize = DefaultPageSize,
                    CusId = localStorageService.LoadGuid("UserID"),

                };

                var result = await dataService.GetCardCollection(queryParameters);

                if (result != null)
                {
                    AddModelList(await ConvertToViewModels(result.Items), result.Pagination);
                    // Sums Price over every item currently in ModelList, not only the page just
                    // fetched.
                    total = ModelList.Sum(x => x.Price);
                }
                else
                {
                    // A null result counts as a failure. The offline message is added only when
                    // the first page failed while offline.
                    DisplayDataErrorPopup();
                    if (CurrentPage == DefaultFirstPage && IsOffline)
                    {
                        ShowOfflineMessage = true;
                    }
                }
            }
            catch (Exception ex)
            {
                trackingService.TrackException(ex);
                DisplayDataErrorPopup(ex);
            }

            finally
            {
                ClearLoadingSpinners();
                IsLoading = false;
                if (NavigationHeaderViewModel != null)
                {
                    // The format " #,###" groups thousands and rounds to whole units, so a total
                    // of 1234567.5 shows as "Total: 1,234,568" (with the localized word). The hint
                    // is emptied when the base class reports no results.
                    NavigationHeaderViewModel.SearchHint = NoSearchResultsFound
                        ? string.Empty
                        : $"{LocalizationConstants.Keyword.Total.Localized()}: {total.Value: #,###}";
                }
            }
        }

        /// <summary>
        /// Converts each item in order and drops those whose item view model could not be
        /// constructed.
        /// </summary>
        private async Task<List<CardItemViewModel>> ConvertToViewModels(IList<CardDto> dataSource)
        {
            var viewModels = new List<CardItemViewModel>();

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

        private async Task<CardItemViewModel> ConvertToViewModel(CardDto item)
        {
            // The item view model comes from the locator. Prepare runs only when construction
            // returned an instance.
            var viewModel = locatorService.Construct<CardItemViewModel>();
            viewModel?.Prepare(item);
            return viewModel;
        }

        private async void SelectCard(CardItemViewModel itemViewModel)
        {
            // Passes the selected item's CardDto as the navigation parameter of
            // CardDetailsViewModel.
            await navigationService.Navigate<CardDto>(typeof(CardDetailsViewModel), itemViewModel.Card);
        }
    }
}
