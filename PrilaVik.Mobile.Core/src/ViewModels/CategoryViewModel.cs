/*
 * Shows categories as a paged list. Initialize builds the header and loads the first page,
 * LoadMore fetches the following pages, and ReloadData clears the list and starts again from the
 * first page. Each page's DTOs are turned into item view models and passed to the paging base
 * class. A one-shot bool under CategoryShouldReloadKey in the shared navigation state can make the
 * list reload when the screen reappears. The virtual IsDialog flag decides whether a selected
 * category opens the full service screen or the service dialog, and subclasses override it.
 */
using System;
using System.Collections.Generic;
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
    public class CategoryViewModel : PagingViewModelBase<CategoryDto, CategoryItemViewModel>
    {
        #region Private fields

        private readonly ILocatorService locatorService;
        private readonly INavigationState navigationState;
        private readonly IBrilanixService dataService;
        private string notFoundInfoText;
        private MvxCommand<CategoryItemViewModel> selectItemCommand;
        private NavigationHeaderViewModel navigationHeaderViewModel;
        private string nameTitle;
        private string levelTitle;

        #endregion

        #region Properties

        protected override string ScreenName => AnalyticsConstants.ScreenNameCategory;

        public MvxAsyncCommand<CategoryItemViewModel> AppearingCommand { get; private set; }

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
        /// Created on first read and reused afterwards. It calls the virtual SelectCategory, so
        /// overrides apply as well.
        /// </summary>
        public MvxCommand<CategoryItemViewModel> SelectItemCommand => selectItemCommand ?? (selectItemCommand = new MvxCommand<CategoryItemViewModel>(SelectCategory));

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

        public string LevelTitle
        {
            get => levelTitle;
            set
            {
                levelTitle = value;
                RaisePropertyChanged(() => LevelTitle);
            }
        }

        /// <summary>
        /// False for the full-screen list, and subclasses return true to run as a dialog.
        /// </summary>
        public virtual bool IsDialog => false;
        #endregion

        #region Constructors

        public CategoryViewModel(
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
        /// The header must exist before loading, because ReloadLocalization sets its title without
        /// a null check.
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
        /// The stored value is read once. A true value reloads from the first page, and the key is
        /// removed either way, so each request is used at most once.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            if (navigationState.TryGetValue(CoreConstants.CategoryShouldReloadKey, out object shouldReload))
            {
                if ((bool)shouldReload)
                {
                    await ReloadData();
                }

                navigationState.Remove(CoreConstants.CategoryShouldReloadKey);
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

            NameTitle = LocalizationConstants.Keyword.CategoryName.Localized();
            LevelTitle = LocalizationConstants.Keyword.CategoryLevel.Localized();
            Title = LocalizationConstants.Keyword.Category.Localized();
            NavigationHeaderViewModel.Title = Title;

            NotFoundInfoText = SiteMessageConstants.DefaultNoResultsMessage;
        }

        protected override string WebsitePath { get { return "/"; } }

        protected override void Cancel()
        {
            navigationService.Close(this);
        }

        /// <summary>
        /// Loads the page the base class has placed in CurrentPage.
        /// </summary>
        protected override async Task LoadMore()
        {
            await LoadData();
        }

        /// <summary>
        /// Resetting to DefaultFirstPage makes LoadData show the full-screen loading state instead
        /// of the bottom spinner.
        /// </summary>
        private async Task ReloadData()
        {
            ModelList?.Clear();
            CurrentPage = DefaultFirstPage;
            await LoadData();
        }

        /// <summary>
        /// Requests the CurrentPage page at DefaultPageSize with no user filter. Failures are
        /// reported in a popup and are not rethrown, and the finally block always clears every
        /// spinner.
        /// </summary>
        private async Task LoadData()
        {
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
                var queryParameters = new BaseQueryParameters
                {
                    Page = CurrentPage,
                    PageSize = DefaultPageSize
                };

                var result = await dataService.GetCategoryCollection(queryParameters);

                if (result != null)
                {
                    AddModelList(await ConvertToViewModels(result.Items), result.Pagination);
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
            }
        }

        /// <summary>
        /// Keeps the source order and drops any item whose view model the locator did not
        /// construct.
        /// </summary>
        private async Task<List<CategoryItemViewModel>> ConvertToViewModels(IList<CategoryDto> dataSource)
        {
            var viewModels = new List<CategoryItemViewModel>();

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

        private async Task<CategoryItemViewModel> ConvertToViewModel(CategoryDto item)
        {
            var viewModel = locatorService.Construct<CategoryItemViewModel>();
            viewModel?.Prepare(item);
            return viewModel;
        }

        /// <summary>
        /// The target depends on IsDialog. Both targets receive the selected item's CategoryDto as
        /// the navigation parameter.
        /// </summary>
        public virtual async void SelectCategory(CategoryItemViewModel itemViewModel)
        {
            if (IsDialog)
            {
                await navigationService.Navigate<CategoryDto>(typeof(ServiceDialogViewModel), itemViewModel.Category);
            }
            else
            {
                await navigationService.Navigate<CategoryDto>(typeof(ServiceViewModel), itemViewModel.Category);
            }
        }
    }
}
