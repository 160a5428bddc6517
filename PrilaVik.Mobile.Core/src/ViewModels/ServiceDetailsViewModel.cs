/*
 * Detail screen for one ServiceDto, which is received through Prepare before Initialize runs. The
 * screen holds no fetched data of its own: LoadData turns the current Service into a
 * ListViewGroupViewModel. That view model has one untitled group whose only cell is a reused
 * ServiceDetailsItemViewModel, and the view binds to it through Sections. The title shows the
 * service code once a service is present. Another screen can request a rebuild by setting a true
 * value under ServiceDetailsShouldReloadKey in the shared navigation state.
 */
using System;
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
    public class ServiceDetailsViewModel : ViewModelBase<ServiceDto>
    {
        internal readonly ILocatorService locatorService;
        internal readonly INavigationState navigationState;
        private readonly IBrilanixService dataService;

        private ServiceDetailsItemViewModel serviceDetailsItemViewModel;

        private ListViewGroupViewModel sections;
        public ListViewGroupViewModel Sections
        {
            get => sections;
            set
            {
                sections = value;
                RaisePropertyChanged(() => Sections);
            }
        }

        private ServiceDto service;
        public ServiceDto Service
        {
            get => service;
            set
            {
                service = value;
                RaisePropertyChanged(() => Service);
            }
        }

        protected override string ScreenName => AnalyticsConstants.ScreenNameService;

        public ServiceDetailsViewModel(IWebsiteService websiteService,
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
            IBrilanixService dataService) : base(websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, localStorageService)
        {
            this.locatorService = locatorService;
            this.navigationState = navigationState;
            this.dataService = dataService;
        }

        /// <summary>
        /// The item view model is created before ReloadLocalization and LoadData, so
        /// ReloadDataSourceAsync always has a cell to fill.
        /// </summary>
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
            // Falls back to the localized ServiceDetails text until a service has been prepared.
            Title = Service == null
                ? LocalizationExtensions.Localized(LocalizationConstants.Keyword.ServiceDetails)
                : Service.Code;
        }

        public override void Prepare(ServiceDto parameter)
        {
            Service = parameter;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // The screen-view event carries the service code as a property, or null when no
            // service was prepared.
            trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewScreen, ScreenName).WithProperty(AnalyticsConstants.EventViewScreen, Service?.Code));
            if (navigationState.TryGetValue(CoreConstants.ServiceDetailsShouldReloadKey, out var value))
            {
                if ((bool)value)
                {
                    // LoadData is started without being awaited, so ViewAppearing removes the flag
                    // and returns before the rebuild finishes.
                    LoadData();
                }
                navigationState.Remove(CoreConstants.ServiceDetailsShouldReloadKey);
            }
        }


        protected override void Cancel()
        {
            navigationService.Close(this);
        }

        public async Task LoadData()
        {
            // Resets the failure flag and refreshes the offline state on every call, so a previous
            // failed attempt does not carry over.
            DoesDataLoadingFailed = false;
            RefreshOnlineStatus();
            ShowOfflineMessage = IsOffline;

            try
            {
                Profiler.Start("ServiceDetailsViewModel -> LoadData");
                // Without a Service there is nothing to show. The failure flag is set and Sections
                // is left as it was; the finally block still clears IsLoading and stops the
                // profiler.
                if (Service == null)
                {
                    DoesDataLoadingFailed = true;
                    return;
                }
                await ReloadDataSourceAsync();
            }
            catch (Exception e)
            {
                // Exceptions are only tracked. No popup is shown, and IsLoading is still cleared
                // in the finally block.
                trackingService.TrackException(e);
            }
            finally
            {
                IsLoading = false;
                Profiler.Stop("ServiceDetailsViewModel -> LoadData");
            }
        }

        private async Task ReloadDataSourceAsync()
        {
            // The item view model is checked for again here because LoadData can also be reached
            // from ViewAppearing.
            CreateViewModelsIfNeeded();
            var collection = new MvxObservableCollection<CellGroupViewModel>();
            if (Service != null)
            {
                // The same item instance is reassigned on each rebuild, which recomputes its
                // display strings from the current Service.
                serviceDetailsItemViewModel.Service = Service;
                collection.Add(new CellGroupViewModel { GroupTitle = string.Empty, Cells = new MvxObservableCollection<object> { serviceDetailsItemViewModel } });
            }
            UpdateDataSource(collection);
        }

        #region ViewModels

        private void CreateItemViewModelIfNeeded()
        {
            if (serviceDetailsItemViewModel != null) return;
            serviceDetailsItemViewModel = new ServiceDetailsItemViewModel();
        }

        /// <summary>
        /// Virtual so that subclasses can create more cell view models before sections are built.
        /// </summary>
        public virtual void CreateViewModelsIfNeeded()
        {
            CreateItemViewModelIfNeeded();
        }

        #endregion

        #region Sections

        /// <summary>
        /// Wraps the groups in a new ListViewGroupViewModel each time, so assigning Sections always
        /// raises a change even if the groups are equal.
        /// </summary>
        public virtual void UpdateDataSource(MvxObservableCollection<CellGroupViewModel> list)
        {
            var viewModel = new ListViewGroupViewModel();
            viewModel.SectionViewModels = list;
            Sections = viewModel;
        }

        #endregion
    }
}
