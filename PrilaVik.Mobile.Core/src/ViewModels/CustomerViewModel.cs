/*
 * Shows and edits the customer account. It fetches the record for the account saved under
 * "UserName", lays the fields out as text cells under a barcode cell, and adds a footer with save
 * and change-password commands. Initialize builds the footer, sets the localized title and
 * messages, then awaits LoadData, which replaces Customer and calls ReloadDataSourceAsync to
 * rebuild the cells and publish them through UpdateDataSource. Saving validates the mobile cell,
 * sends the user through code verification for that number, and only then posts the edited values
 * with SaveUser. A successful save sets a reload flag in the shared navigation state and closes
 * the screen, and ViewAppearing reads its own flag to reload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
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
    public class CustomerViewModel : ViewModelBase<CustomerDto>
    {
        #region Dependency Injection

        internal readonly ILocatorService locatorService;
        internal readonly INavigationState navigationState;

        private readonly IBrilanixService dataService;

        #endregion

        #region Fields

        /// <summary>
        /// Built once in Initialize and attached to Sections as the footer by UpdateDataSource. Its
        /// commands call SaveCustomer and ChangePassword.
        /// </summary>
        protected CustomerFooterViewModel footerViewModel;
        /// <summary>
        /// Barcode cell. It is never set back to null here, so it keeps the CusCode from the first
        /// load even when the text cells are rebuilt.
        /// </summary>
        private CustomerInformationsViewModel customerInformationsViewModel;

        #region Editable

        /// <summary>
        /// Editable cells whose values SaveCustomer reads. Each one is recreated on every load,
        /// which replaces unsaved edits with the loaded values.
        /// </summary>
        private DefaultTextCellViewModel fullNameViewModel;
        private DefaultTextCellViewModel addressViewModel;
        private DefaultTextCellViewModel genderViewModel;
        private DefaultTextCellViewModel mobileViewModel;

        #endregion

        #region Non-editable

        /// <summary>
        /// Display-only cells, recreated together with the editable ones on every load.
        /// </summary>
        private DefaultTextCellViewModel statusViewModel;
        private DefaultTextCellViewModel pointsViewModel;
        private DefaultTextCellViewModel coinsViewModel;

        #endregion

        /// <summary>
        /// Filled in ReloadLocalization. Of these, mobileRequiredMessage is passed to the mobile
        /// cell's required-value check.
        /// </summary>
        private string emailRequiredMessage;
        private string emailInvalidMessage;
        private string mobileRequiredMessage;

        #endregion

        #region Properties

        #region To be overridden

        protected override string ScreenName => AnalyticsConstants.ScreenNameCustomer;
        #endregion

        #endregion

        #region Binding

        #region ListViewGroup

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

        #endregion

        #region Customer Data

        private CustomerDto customer;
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
        /// <summary>
        /// SaveCustomer sets this to true and straight back to false, so bound views see a change
        /// on every save.
        /// </summary>
        public bool ShouldClearFocus
        {
            get => shouldClearFocus;
            set
            {
                shouldClearFocus = value;
                RaisePropertyChanged(() => ShouldClearFocus);
            }
        }
        #endregion

        #region ctor

        public CustomerViewModel(IWebsiteService websiteService,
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
            IsLoading = true;
            HasOverflowMenu = false;

            // Exists before the first load, so the CreateViewModelsIfNeeded call made later during
            // loading finds it and leaves it as is.
            CreateFooterViewModelIfNeeded();

            ReloadLocalization();
            // LoadData's finally block clears IsLoading whatever the outcome.
            await LoadData();
        }

        protected override async void ReloadLocalization()
        {
            base.ReloadLocalization();
            Title = LocalizationConstants.Keyword.Account.Localized();

            emailRequiredMessage = LocalizationConstants.Keyword.EmailRequiredMessage.Localized();
            emailInvalidMessage = LocalizationConstants.Keyword.EmailInvalidMessage.Localized();
            mobileRequiredMessage = LocalizationConstants.Keyword.MobileRequiredMessage.Localized();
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
            if (navigationState.TryGetValue(CoreConstants.CustomerShouldReloadKey, out object shouldReload))
            {
                if ((bool)shouldReload)
                {
                    // Not awaited. The cached barcode cell stays, while all text cells are rebuilt
                    // from the reloaded Customer.
                    LoadData();
                }

                navigationState.Remove(CoreConstants.CustomerShouldReloadKey);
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

        public async Task LoadData()
        {
            // Reset so that only this attempt decides whether SaveCustomer may proceed.
            DoesDataLoadingFailed = false;

            RefreshOnlineStatus();
            ShowOfflineMessage = IsOffline;

            try
            {
                Profiler.Start($"{nameof(CustomerViewModel)} -> {nameof(LoadData)}");

                var parameter = new API.Models.CustomerByMobileQueryParameters()
                {
                    Account = localStorageService.Load("UserName"),
                };

                // Replaces the customer passed to Prepare. A null result leaves the previous
                // Sections and cells in place, and the flag set below makes SaveCustomer return at
                // once.
                Customer = await dataService.GetCustomer(parameter);

                if (Customer == null)
                {
                    DoesDataLoadingFailed = true;
                    return;
                }

                await ReloadDataSourceAsync();

            }
            catch (System.Exception ex)
            {
                // Exceptions are tracked and not rethrown. The failure flag then blocks saving
                // just as a null result does.
                trackingService.TrackException(ex);
                DoesDataLoadingFailed = true;
            }
            finally
            {
                IsLoading = false;
                Profiler.Stop($"{nameof(CustomerViewModel)} -> {nameof(LoadData)}");
            }
        }

        /// <summary>
        /// Puts an empty group first, then one group holding the barcode cell followed by mobile,
        /// full name, address, gender, status, points and coins, in that order.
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
                   mobileViewModel,
                   fullNameViewModel,
                   addressViewModel,
                   genderViewModel,
                   statusViewModel,
                   pointsViewModel,
                   coinsViewModel

                }
            });

            UpdateDataSource(list);
        }
         #region Private Methods

        private void CreateBarcodeViewModelIfNeeded()
        {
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

        /// <summary>
        /// Returns early once built, so the footer and its two commands are created only once for
        /// each view model.
        /// </summary>
        private void CreateFooterViewModelIfNeeded()
        {
            if (footerViewModel != null)
            {
                return;
            }

            footerViewModel = new CustomerFooterViewModel()
            {
                SaveCommand = new MvxAsyncCommand(SaveCustomer),
                ChangePasswordCommand = new MvxAsyncCommand(ChangePassword)
            };
        }

        /// <summary>
        /// Creates all seven text cells anew on each call. Each one starts out valid and takes its
        /// value from the current Customer, so with a null Customer the values are null.
        /// </summary>
        private void CreateEditableViewModelsIfNeeded()
        {

            fullNameViewModel = new DefaultTextCellViewModel()
            {
                KeyboardType = KeyboardType.Default,
                Hint = LocalizationConstants.Keyword.FullName.Localized(),
                Value = Customer?.CusName,
                IsValid = true,
                IsHalfScreen = true,
                IsEditable = true

            };

            addressViewModel = new DefaultTextCellViewModel()
            {
                KeyboardType = KeyboardType.Default,
                Hint = LocalizationConstants.Keyword.Address.Localized(),
                Value = Customer?.Address,
                CharactersLimit = 300,
                IsValid = true,
                IsEditable = true,
                IsHalfScreen = true,
            };

            genderViewModel = new DefaultTextCellViewModel()
            {
                KeyboardType = KeyboardType.Default,
                Hint = LocalizationConstants.Keyword.Gender.Localized(),
                Value = Customer?.Sex,
                IsValid = true,
                IsEditable = true,
                IsHalfScreen = true,

            };

            // Input is limited to 10 characters. Falls back to CusName when Mobile is null: with
            // Mobile null and CusName "abc", the cell shows "abc".
            mobileViewModel = new DefaultTextCellViewModel()
            {
                KeyboardType = KeyboardType.Numbers,
                CharactersLimit = 10,
                Hint = LocalizationConstants.Keyword.Mobile.Localized(),
                Value = Customer?.Mobile ?? Customer?.CusName,
                IsValid = true,
                IsEditable = true,
                IsHalfScreen = true,
            };

            //Non-editable
            statusViewModel = new DefaultTextCellViewModel()
            {
                KeyboardType = KeyboardType.Default,
                Hint = LocalizationConstants.Keyword.Status.Localized(),
                Value = Customer?.CardName,
                IsValid = true,
                IsEditable = false,
                IsHalfScreen = true,
                IsBorderHidden = true
            };

            // 12345 shows "12,345", 0 shows "0", and a null Amount shows an empty string.
            pointsViewModel = new DefaultTextCellViewModel()
            {
                KeyboardType = KeyboardType.Numbers,
                Hint = LocalizationConstants.Keyword.Points.Localized(),
                Value = string.Format("{0:#,##0}", Customer?.Amount),
                IsValid = true,
                IsEditable = false,
                IsHalfScreen = true,
                IsBorderHidden = true
            };

            // Uses the same format as points: Coin 2500 shows "2,500", and a null Coin shows an
            // empty string.
            coinsViewModel = new DefaultTextCellViewModel()
            {
                KeyboardType = KeyboardType.Numbers,
                Hint = LocalizationConstants.Keyword.Coins.Localized(),
                Value = string.Format("{0:#,##0}", Customer?.Coin),
                IsValid = true,
                IsEditable = false,
                IsHalfScreen = true,
                IsBorderHidden = true
            };
        }

        public virtual async Task SaveCustomer()
        {
            // After a failed or empty load, saving does nothing, so the cells are never read in
            // that state.
            if (DoesDataLoadingFailed)
            {
                return;
            }
            // The true-then-false pulse raises two notifications and leaves the flag false for the
            // next save.
            ShouldClearFocus = true;
            ShouldClearFocus = false;

            // Trimmed before the required check, so " 123 " is checked, and later saved, as "123".
            // The null-conditional skips the trim when the value is null.
            mobileViewModel.Value = mobileViewModel.Value?.Trim();
            // Sets the cell's IsValid, which decides below whether the save goes ahead.
            mobileViewModel.ValidateRequiredValue(mobileRequiredMessage);

            // Only the mobile cell is validated; the other fields are saved as entered.
            // DoSaveAction is awaited, so the command stays busy until verification and saving
            // finish; a failure is tracked and shown, and the loading state is cleared.
            if (mobileViewModel.IsValid)
            {
                try
                {
                    await DoSaveAction();
                }
                catch (System.Exception exception)
                {
                    trackingService.TrackException(exception);
                    DisplayDataErrorPopup();
                }
                finally
                {
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Sends the code to the entered mobile. The user is saved only after verification.
        /// </summary>
        private async Task DoSaveAction()
        {
            // The code goes to the number entered, whether or not a customer holds it yet.
            var param = new CodeVerifyParameter()
            {
                SendVia = mobileViewModel.Value.Trim(),
                MethodType = 1
            };


            // Suspends until the verification screen closes and hands back its CodeVerifyResult.
            var results = await navigationService.Navigate<CodeVerifyViewModel, CodeVerifyParameter, CodeVerifyResult>(param);

            // A missing or canceled verification also closes this screen, discarding the edits
            // without saving them.
            if (results == null || results.IsCanceled)
            {
                await navigationService.Close(this);
                return;
            }

            // Set only after verification. SaveCustomer's finally block clears it even when
            // SaveUser throws.
            IsLoading = true;

            // CusId and Email are taken from the loaded Customer, not from any cell. The other
            // fields come from the cells, with gender and mobile trimmed.
            var request = new UserDto()
            {
                CusId = Customer.CusId,
                CusName = fullNameViewModel.Value,
                Address = addressViewModel.Value,
                Sex = genderViewModel.Value?.Trim(),
                Email = Customer?.Email,
                Mobile = mobileViewModel.Value.Trim()
            };

            var result = await dataService.SaveUser(request);

            // A null reply keeps the screen open with the edits in place and shows a failure
            // toast.
            if (result == null)
            {
                IsLoading = false;
                platformService.DisplayToast(LocalizationConstants.Keyword.Failed.Localized());
                return;
            }

            IsLoading = false;

            if (result != null)
            {
                platformService.DisplayToast(LocalizationConstants.Keyword.Success.Localized());
                // Leaves true under UserShouldReloadKey in the shared navigation state before this
                // screen closes.
                navigationState.Set(CoreConstants.UserShouldReloadKey, true);
                await navigationService.Close(this);
            }
            else
            {
                platformService.DisplayToast(LocalizationConstants.Keyword.Failed.Localized());
            }

        }

        /// <summary>
        /// Passes the loaded Customer.Mobile, not the value in the mobile cell; without a loaded
        /// Customer nothing opens. The result of the navigation is ignored.
        /// </summary>
        public virtual async Task ChangePassword()
        {
            if (Customer == null)
            {
                return;
            }

            await navigationService.Navigate<ChangePasswordViewModel, ChangePasswordParameter, ChangePasswordResult>(new ChangePasswordParameter()
            {
                Password = new ChangePasswordDto
                {
                    Mobile = Customer.Mobile,
                }
            });
        }

        #endregion

        #region Abstraction

        /// <summary>
        /// Virtual so a subclass can change which cells exist. As written, the barcode cell and
        /// footer are kept once built, and the text cells are always rebuilt.
        /// </summary>
        public virtual void CreateViewModelsIfNeeded()
        {
            CreateBarcodeViewModelIfNeeded();
            CreateFooterViewModelIfNeeded();
            CreateEditableViewModelsIfNeeded();
        }

        /// <summary>
        /// Replaces Sections as a whole and attaches the same footer instance every time.
        /// </summary>
        public virtual void UpdateDataSource(MvxObservableCollection<CellGroupViewModel> list)
        {
            Sections = new ListViewGroupViewModel
            {
                SectionViewModels = list,
                FooterViewModel = footerViewModel
            };
        }

        #endregion
    }
}
