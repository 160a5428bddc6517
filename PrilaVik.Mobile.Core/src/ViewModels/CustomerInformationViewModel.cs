/*
 * Shows the barcode and points for the account saved under "UserName" by fetching that customer
 * record and turning it into one list section. Prepare stores the navigation parameter in
 * Customer, and Initialize sets the title and awaits LoadData. LoadData replaces Customer with the
 * fetched record, sets BottomTitle and calls ReloadDataSourceAsync, which builds the barcode cell
 * through CreateViewModelsIfNeeded and passes the groups to UpdateDataSource. ViewAppearing starts
 * a new load when a true bool flag is waiting in the shared navigation state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Utils;
using PrilaVik.Mobile.Core.Extensions;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class CustomerInformationViewModel : ViewModelBase<CustomerDto>
    {
        #region Dependency Injection

        internal readonly ILocatorService locatorService;
        internal readonly INavigationState navigationState;

        private readonly IBrilanixService dataService;

        #endregion

        #region Fields

        /// <summary>
        /// Barcode cell, built once and reused by later loads; ViewAppearing sets it back to null
        /// before a reload so the new cell reads the reloaded CusCode.
        /// </summary>
        private CustomerInformationsViewModel customerInformationsViewModel;

        #endregion

        #region Properties

        #region To be overridden

        protected override string ScreenName => AnalyticsConstants.ScreenNameCustomer;

        #endregion

        #endregion

        #region Binding

        #region ListViewGroup

        private ListViewGroupViewModel sections;
        /// <summary>
        /// UpdateDataSource replaces this whole object after each successful load, and the change
        /// notification lets a bound list pick up the new groups.
        /// </summary>
        public ListViewGroupViewModel Sections
        {
            get => sections;
            set
            {
                sections = value;
                RaisePropertyChanged(() => Sections);
            }
        }

        #endregion

        #region Customer Data

        private CustomerDto customer;
        /// <summary>
        /// Holds the Prepare parameter until LoadData overwrites it with the fetched record, or
        /// with null when the lookup finds nothing.
        /// </summary>
        public CustomerDto Customer
        {
            get => customer;
            set
            {
                customer = value;
                RaisePropertyChanged(() => Customer);
            }
        }

        #endregion
        private bool shouldClearFocus;
        public bool ShouldClearFocus
        {
            get => shouldClearFocus;
            set
            {
                shouldClearFocus = value;
                RaisePropertyChanged(() => ShouldClearFocus);
            }
        }

        #region BottomTitle

        private string bottomTitle;
        public string BottomTitle
        {
            get => bottomTitle;
            set
            {
                bottomTitle = value;
                RaisePropertyChanged(() => BottomTitle);
            }
        }

        #endregion

        #endregion

        #region ctor

        public CustomerInformationViewModel(IWebsiteService websiteService,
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
                        )
            : base(websiteService,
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

        #region Overrides

        public override async Task Initialize()
        {
            // LoadData's finally block clears this after success, a null result or an exception.
            IsLoading = true;
            HasOverflowMenu = false;

            // Runs before the load so the title is set while data is still being fetched.
            ReloadLocalization();
            await LoadData();
        }

        protected override async void ReloadLocalization()
        {
            base.ReloadLocalization();
            Title = LocalizationConstants.Keyword.CustomerInformation.Localized();
        }

        #endregion

        #region Prepare

        public override void Prepare(CustomerDto parameter)
        {
            Customer = parameter;
        }

        #endregion

        #region Event

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Until a load finishes, CusName comes from the customer passed to Prepare or from the
            // previous load.
            trackingService.TrackEvent(new AnalyticsEvent(AnalyticsConstants.EventViewScreen, ScreenName)
                                       .WithProperty(AnalyticsConstants.EventViewScreen, Customer?.CusName)
                                      );

            // The stored value must be a bool or the cast throws. The key is removed whether the
            // value is true or false, so each flag causes at most one reload.
            if (navigationState.TryGetValue(CoreConstants.CustomerInformationShouldReloadKey, out object shouldReload))
            {
                if ((bool)shouldReload)
                {
                    // Clearing the cached barcode cell makes CreateBarcodeViewModelIfNeeded build
                    // a new one from the reloaded CusCode.
                    customerInformationsViewModel = null;
                    // Not awaited, so ViewAppearing returns while the load runs. LoadData catches
                    // its own exceptions.
                    LoadData();
                }

                navigationState.Remove(CoreConstants.CustomerInformationShouldReloadKey);
            }
        }

        #endregion

        #region Command

        #region Cancel Command

        protected override void Cancel()
        {
            navigationService.Close(this);
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Looks up the customer by the account stored under "UserName". A null result sets
        /// DoesDataLoadingFailed and leaves Sections as it was. Exceptions are tracked, set
        /// DoesDataLoadingFailed too and are not rethrown.
        /// </summary>
        public async Task LoadData()
        {
            // Reset first so the flag reflects only this attempt and not an earlier failure.
            DoesDataLoadingFailed = false;

            RefreshOnlineStatus();
            // The offline banner follows the status read here, but the request below is still
            // attempted while offline.
            ShowOfflineMessage = IsOffline;

            try
            {
                Profiler.Start($"{nameof(CustomerInformationViewModel)} -> {nameof(LoadData)}");

                var parameter = new API.Models.CustomerByMobileQueryParameters()
                {
                    Account = localStorageService.Load("UserName"),
                };

                Customer = await dataService.GetCustomer(parameter);

                if (Customer == null)
                {
                    DoesDataLoadingFailed = true;
                    return;
                }

                // If Points localizes to "Points" and Amount is 12345, this gives "Points:
                // 12,345", with the group separator taken from the current culture.
                BottomTitle = $"{LocalizationConstants.Keyword.Points.Localized()}: {Customer.Amount:#,##0}";

                await ReloadDataSourceAsync();

            }
            catch (System.Exception ex)
            {
                trackingService.TrackException(ex);
                DoesDataLoadingFailed = true;
            }
            finally
            {
                IsLoading = false;
                Profiler.Stop($"{nameof(CustomerInformationViewModel)} -> {nameof(LoadData)}");
            }
        }

        /// <summary>
        /// Builds two groups: an empty one first, then one that holds only the barcode cell. It
        /// passes both to UpdateDataSource.
        /// </summary>
        private async Task ReloadDataSourceAsync()
        {
            CreateViewModelsIfNeeded();

            var list = new MvxObservableCollection<CellGroupViewModel>
            {
                new CellGroupViewModel()
            };

            list.Add(new CellGroupViewModel
            {
                GroupTitle = string.Empty,
                Cells = new MvxObservableCollection<object>
                {
                   customerInformationsViewModel,

                }
            });

            UpdateDataSource(list);
        }

        #region Private Methods

        private void CreateBarcodeViewModelIfNeeded()
        {
            // Once built, the cell keeps the CusCode it was made with until the field is set back
            // to null.
            if (customerInformationsViewModel != null)
            {
                return;
            }

            customerInformationsViewModel = new CustomerInformationsViewModel()
            {
                BarcodeDisplay = Customer?.CusCode
            };
        }

        #endregion

        #endregion

        #region Abstraction
        /// <summary>
        /// Virtual hooks: a subclass can add cells here or change how the groups become Sections.
        /// </summary>
        public virtual void CreateViewModelsIfNeeded()
        {
            CreateBarcodeViewModelIfNeeded();
        }

        public virtual void UpdateDataSource(MvxObservableCollection<CellGroupViewModel> list)
        {
            Sections = new ListViewGroupViewModel
            {
                SectionViewModels = list,
            };
        }

        #endregion
    }
}
