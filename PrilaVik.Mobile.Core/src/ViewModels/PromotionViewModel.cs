/*
 * A paged list of promotions of type 1, fetched from IBrilanixService one page at a time. Each
 * page is wrapped in PromotionItemViewModel rows before it is handed to the paging base.
 * Initialize builds the navigation header and loads the first page. LoadMore fetches further pages
 * at the current CurrentPage. ReloadData clears the list and starts again from the first page.
 * Another screen can request a reload by putting a true value under PromotionShouldReloadKey in
 * the shared navigation state; ViewAppearing picks it up. Selecting a row opens
 * PromotionDetailsViewModel with that row's DTO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Data.Entities;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Utils;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class PromotionViewModel : PagingViewModelBase<PromotionDto, PromotionItemViewModel>
    {
        private readonly ILocatorService locatorService;
        private readonly INavigationState navigationState;
        private readonly IBrilanixService dataService;

        protected override string ScreenName => AnalyticsConstants.ScreenNamePromotion;

        public MvxAsyncCommand<PromotionItemViewModel> AppearingCommand { get; private set; }

        private string notFoundInfoText;
        public string NotFoundInfoText
        {
            get => notFoundInfoText;
            set
            {
                notFoundInfoText = value;
                RaisePropertyChanged(() => NotFoundInfoText);
            }
        }

        private MvxCommand<PromotionItemViewModel> selectItemCommand;
        public MvxCommand<PromotionItemViewModel> SelectItemCommand => (selectItemCommand) ?? (selectItemCommand = new MvxCommand<PromotionItemViewModel>(SelectPromotion));

        private NavigationHeaderViewModel navigationHeaderViewModel;
        public NavigationHeaderViewModel NavigationHeaderViewModel
        {
            get => navigationHeaderViewModel;
            set
            {
                navigationHeaderViewModel = value;
                RaisePropertyChanged(() => NavigationHeaderViewModel);
            }
        }

        public PromotionViewModel(IWebsiteService websiteService,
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

            // The appearing command comes from the base class, which builds it for the row models.
            AppearingCommand = CreateModelAppearingCommand();

            // The header reuses this view model's Title and CancelCommand, so the header's cancel
            // button runs Cancel below.
            NavigationHeaderViewModel = new NavigationHeaderViewModel
            {
                Title = Title,
                CancelCommand = CancelCommand,
                IsStandardToolbar = false
            };

            await ReloadData();

            // The offline message is shown only when nothing was loaded and the device is offline.
            // A failed first load while online leaves only the error popup from LoadData.
            if (ModelList == null && IsOffline)
            {
                ShowOfflineMessage = true;
            }
        }

        public override async void ViewAppearing()
        {
            base.ViewAppearing();
            // The reload flag is consumed once. It is removed whether it was true or false, so a
            // later appearance does not reload again unless someone sets it anew.
            if (navigationState.TryGetValue(CoreConstants.PromotionShouldReloadKey, out var value))
            {
                if ((bool)value)
                {
                    await ReloadData();
                }
                navigationState.Remove(CoreConstants.PromotionShouldReloadKey);
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewScreen, ScreenName));
        }

        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();

            Title = LocalizationExtensions.Localized(LocalizationConstants.Keyword.Promotion);
            // Reads NavigationHeaderViewModel without a null check, so it relies on Initialize
            // having already created the header.
            NavigationHeaderViewModel.Title = Title;
            NotFoundInfoText = SiteMessageConstants.DefaultNoResultsMessage;
        }

        protected override string WebsitePath => "/";

        protected override void Cancel()
        {
            navigationService.Close(this);
        }

        protected override async Task LoadMore()
        {
            await LoadData();
        }

        private async Task ReloadData()
        {
            ModelList?.Clear();
            // The page is reset after clearing, so the LoadData that follows takes the first-page
            // path with the full-screen loading indicator.
            CurrentPage = DefaultFirstPage;
            await LoadData();
        }
        
        private async Task LoadData()
        {
            // The first page uses the full-screen IsLoading indicator, while later pages show only
            // the bottom spinner below the list. Both are cleared in the finally block.
            if (CurrentPage == DefaultFirstPage)
            {
                IsLoading = true;
            }
            else
            {
                ShowBottomLoadingSpinner = true;
            }
            try
            {
                // Type is fixed at 1, so only that kind of promotion is ever requested, even
                // though PromotionItemViewModel can show an icon for other types.
                var queryParameters = new PromotionQueryParameters
                {
                    Page = CurrentPage,
                    PageSize = DefaultPageSize,
                    Type = 1
                };
                var result = await dataService.GetPromotionCollection(queryParameters);
                if (result != null)
                {
                    // Promotions with null or empty Content are dropped before conversion. A page
                    // can therefore add fewer rows than PageSize, while Pagination still reflects
                    // the server's counts.
                    var viewModels = await ConvertToViewModels(result.Items.Where(x => !string.IsNullOrEmpty(x.Content)).ToList());
                    AddModelList(viewModels, result.Pagination);
                }
                else
                {
                    // A null result counts as a failure. The popup is shown for any page, but the
                    // offline message only for the first page.
                    DisplayDataErrorPopup();
                    if (CurrentPage == DefaultFirstPage && IsOffline)
                    {
                        ShowOfflineMessage = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are recorded and shown as a popup instead of propagating to the
                // caller.
                trackingService.TrackException(ex);
                DisplayDataErrorPopup(ex);
            }
            finally
            {
                ClearLoadingSpinners();
                IsLoading = false;
                if (NavigationHeaderViewModel != null)
                {
                    // The format " #,###" includes a leading space and group separators from the
                    // current culture. For example, 1234 loaded rows give " 1,234" followed by the
                    // upper-cased localized NewMessages text. When NoSearchResultsFound is true,
                    // the hint is empty.
                    NavigationHeaderViewModel.SearchHint = NoSearchResultsFound ? string.Empty : $"{ModelList.Count: #,###} {LocalizationExtensions.Localized(LocalizationConstants.Keyword.NewMessages).ToUpper()}";
                }
            }
        }

        /// <summary>
        /// Items are converted one at a time in their original order. Any item for which the
        /// locator returns null is skipped instead of added.
        /// </summary>
        private async Task<List<PromotionItemViewModel>> ConvertToViewModels(IList<PromotionDto> dataSource)
        {
            var viewModels = new List<PromotionItemViewModel>();
            foreach (var item in dataSource)
            {
                var model = await ConvertToViewModel(item);
                if (model != null)
                {
                    viewModels.Add(model);
                }
            }
            return viewModels;
        }

        private async Task<PromotionItemViewModel> ConvertToViewModel(PromotionDto item)
        {
            // The row model comes from the locator service rather than from new, and a null result
            // yields null without calling Prepare.
            var viewModel = locatorService.Construct<PromotionItemViewModel>();
            viewModel?.Prepare(item);
            return viewModel;
        }

        private async void SelectPromotion(PromotionItemViewModel itemViewModel)
        {
            // Passes the row's PromotionDto as the navigation parameter to
            // PromotionDetailsViewModel.
            await navigationService.Navigate<PromotionDto>(typeof(PromotionDetailsViewModel), itemViewModel.Promotion);
        }
    }
}
