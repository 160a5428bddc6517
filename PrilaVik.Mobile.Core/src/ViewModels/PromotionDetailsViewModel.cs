/*
 * Shows the details of one promotion, which is passed in through Prepare rather than fetched. The
 * detail screen is a grouped list with one section holding a single PromotionDetailsItemViewModel.
 * That item derives its date and content strings whenever its Promotion is assigned. Initialize
 * creates the item, sets the title from the promotion, then runs LoadData, which rebuilds
 * Sections. ViewAppearing rebuilds again once when the navigation state carries this screen's
 * reload flag.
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
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using PrilaVik.Mobile.Utils;
using System.Linq.Expressions;


namespace PrilaVik.Mobile.Core.ViewModels {
    /// <summary>
    /// Row model for the single detail cell. Its label properties read localized keywords on each
    /// access, so they follow the current language without change notifications.
    /// </summary>
    public class PromotionDetailsItemViewModel : MvxViewModel {
        private PromotionDto promotion;
        private string contentDisplay;

        public string createdDateDisplay;

        public PromotionDto Promotion {
            get => promotion;
            set {
                promotion = value;
                // The date and content strings are derived before Promotion's own change is
                // raised, so bindings on them already hold new values. The date uses
                // CoreConstants.DateFormatString.
                CreatedDateDisplay = promotion.CreatedDate.ToString(CoreConstants.DateFormatString) ?? "";
                ContentDisplay = promotion.Content;
                this.RaisePropertyChanged(() => Promotion);
            }
        }

        public string ContentDisplay {
            get => contentDisplay;
            set {
                contentDisplay = value;
                this.RaisePropertyChanged(() => ContentDisplay);
            }
        }

        public string CreatedDateDisplay {
            get => createdDateDisplay;
            set {
                createdDateDisplay = value;
                this.RaisePropertyChanged(() => CreatedDateDisplay);
            }
        }

        public string Title => LocalizationConstants.Keyword.Title.Localized();
        public string SummaryTitle => LocalizationConstants.Keyword.Summary.Localized();
        public string CreatedDateTitle => LocalizationConstants.Keyword.CreatedDate.Localized();
        public string ContentTitle => LocalizationConstants.Keyword.Content.Localized();
    }

    public class PromotionDetailsViewModel : ViewModelBase<PromotionDto> {
        internal readonly ILocatorService locatorService;
        internal readonly INavigationState navigationState;
        private readonly IBrilanixService dataService;

        protected override string ScreenName => AnalyticsConstants.ScreenNamePromotion;
        /// <summary>
        /// One instance, created lazily and reused by every rebuild, so reassigning its Promotion
        /// refreshes the same cell.
        /// </summary>
        private PromotionDetailsItemViewModel promotionDetailsItemViewModel;
        private ListViewGroupViewModel sections;
        private PromotionDto promotion;
        public ListViewGroupViewModel Sections {
            get => sections;
            set {
                this.sections = value;
                this.RaisePropertyChanged(() => Sections);
            }
        }

        public PromotionDto Promotion {
            get => promotion;
            set {
                this.promotion = value;
                this.RaisePropertyChanged(() => Promotion);
            }
        }

        public PromotionDetailsViewModel(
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
            localStorageService) {
            this.locatorService = locatorService;
            this.navigationState = navigationState;
            this.dataService = dataService;
        }

        public override async Task Initialize() {
            IsLoading = true;
            HasOverflowMenu = false;

            // Creating the item first means ReloadDataSourceAsync always finds it.
            // ReloadLocalization runs here explicitly so the title reflects the promotion from
            // Prepare.
            CreateViewModelsIfNeeded();
            ReloadLocalization();          
            
            await LoadData();
        }

        protected override async void ReloadLocalization() {
            base.ReloadLocalization();
            // Falls back to a generic localized title when no promotion was supplied.
            this.Title = this.Promotion == null ? LocalizationConstants.Keyword.ServiceDetails.Localized() : Promotion.Title;
        }

        public override void Prepare(PromotionDto parameter) {
            // In MvvmCross, Prepare runs before Initialize, so Promotion is set by the time
            // Initialize builds the title and sections.
            this.Promotion = parameter;
        }

        public override void ViewAppearing() {
            base.ViewAppearing();
            // The promotion's title goes out as an event property. The ?. sends null when no
            // promotion is set.
            trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewScreen, this.ScreenName).WithProperty(AnalyticsConstants.EventViewScreen, Promotion?.Title));
            
            // The flag is removed after reading, so a true value rebuilds the sections only once.
            if (this.navigationState.TryGetValue(CoreConstants.PromotionDetailsShouldReloadKey, out object shouldReload)) {
                if ((bool)shouldReload) {
                    LoadData();
                }
                this.navigationState.Remove(CoreConstants.PromotionDetailsShouldReloadKey);
            }
        }

        protected override void Cancel() {
            navigationService.Close(this);
        }

        public async Task LoadData() {
            // The failure flag is reset and the offline state refreshed on each call. The offline
            // message is shown but does not stop the load.
            DoesDataLoadingFailed = false;
            RefreshOnlineStatus();
            ShowOfflineMessage = IsOffline;
            try {
                Profiler.Start("PromotionDetailsViewModel -> LoadData");
                // With no promotion, the load is marked failed and exits early. The finally block
                // still clears IsLoading and stops the profiler, so Start and Stop stay paired.
                if (this.Promotion == null)
                {
                    DoesDataLoadingFailed = true;
                    return;
                }
                await ReloadDataSourceAsync();
            } catch(Exception exception) {
                // Exceptions are tracked only, with no popup, and loading still ends in finally.
                trackingService.TrackException(exception);
            } finally {
                IsLoading = false;
                Profiler.Stop("PromotionDetailsViewModel -> LoadData");
            }
        }

        private async Task ReloadDataSourceAsync() {
            CreateViewModelsIfNeeded();
            // A fresh collection is built on every call. With a promotion it holds one group with
            // an empty title and one cell, and without one it stays empty, which clears the
            // screen.
            MvxObservableCollection<CellGroupViewModel> list = new MvxObservableCollection<CellGroupViewModel>();
            if (this.Promotion != null)
            {
                promotionDetailsItemViewModel.Promotion = this.Promotion;
                list.Add(new CellGroupViewModel() { GroupTitle = string.Empty, Cells = new MvxObservableCollection<object> { promotionDetailsItemViewModel } });
            }
            UpdateDataSource(list);
        }

        private void CreateItemViewModelIfNeeded() {
            // Repeated calls keep the existing instance.
            if (promotionDetailsItemViewModel != null) {
                return;
            }
            promotionDetailsItemViewModel = new PromotionDetailsItemViewModel();
        }

        /// <summary>
        /// Virtual so a subclass can create more view models before sections are built.
        /// </summary>
        public virtual void CreateViewModelsIfNeeded() {
            CreateItemViewModelIfNeeded();
        }

        public virtual void UpdateDataSource(MvxObservableCollection<CellGroupViewModel> list) {
            // Sections is replaced rather than changed in place, so its single property-changed
            // event rebinds the whole list.
            Sections = new ListViewGroupViewModel() {
                SectionViewModels = list
            };
        }
    }
}
