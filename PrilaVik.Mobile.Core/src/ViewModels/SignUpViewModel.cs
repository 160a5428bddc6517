/*
 * Drives a sign-up form with mobile, password, confirm-password and full-name cells, optionally
 * prefilled from a user passed in through Prepare. Initialize loads localized texts and
 * authentication types, then builds the cells and publishes them as a single section. The done
 * command validates the required fields and the password rules. It then checks that neither the
 * mobile number nor an address derived from it is already registered, and sends the user through
 * SMS code verification. After verification it registers the user, sets a reload flag in the
 * shared navigation state and closes with the created user. Cancel asks for confirmation before
 * closing with a canceled result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.API.Models;
using MvvmCross.Commands;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class SignUpViewModel : ViewModelBase<SignUpParameter, SignUpResult>
    {
        private readonly IBrilanixService dataService;
        private readonly INavigationState navigationState;

        private DefaultTextCellViewModel mobileViewModel;
        private DefaultTextCellViewModel fullNameViewModel;
        private DefaultTextPasswordCellViewModel passwordViewModel;
        private DefaultTextPasswordCellViewModel confirmPasswordViewModel;

        /// <summary>
        /// The user from Prepare, possibly null; DoSaveAction creates one when it is null and fills
        /// it before registering, and Cancel returns whatever this field currently holds.
        /// </summary>
        private UserDto user;
        private IList<CatalogTypeDto> authenticationTypes;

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

        private bool isRequiredDataEntered;

        private MvxAsyncCommand doneCommand;
        public MvxAsyncCommand DoneCommand
        {
            get
            {
                doneCommand = doneCommand ?? new MvxAsyncCommand(Done);
                return doneCommand;
            }
        }

        private string doneButtonText;
        public string DoneButtonText
        {
            get => doneButtonText;
            set
            {
                doneButtonText = value;
                RaisePropertyChanged(() => DoneButtonText);
            }
        }

        private string emailRequiredMessage;
        private string emailInvalidMessage;
        private string mobileRequiredMessage;
        private string passwordRequiredMessage;
        private string passwordNotMatchMessage;
        private string passwordLengthNotMatchMessage;

        public SignUpViewModel(
            IWebsiteService websiteService,
            IAppConfigurationService appConfigurationService,
            ITrackingService trackingService,
            IClientService clientService,
            IDeviceService deviceService,
            INetworkService networkService,
            IPlatformService platformService,
            IMvxNavigationService navigationService,
            INavigationState navigationState,
            IBrilanixService dataService,
            ILocalStorageService localStorageService) : base
            (
                websiteService: websiteService,
                appConfigurationService: appConfigurationService,
                trackingService: trackingService,
                clientService: clientService,
                deviceService: deviceService,
                networkService: networkService,
                platformService: platformService,
                navigationService: navigationService,
                localStorageService: localStorageService
            )
        {
            this.navigationState = navigationState;
            this.dataService = dataService;
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so the user is in place when SetupDataSource
        /// copies its name and mobile into the cells; parameter.User may be null, which the cells
        /// handle with null-conditional reads.
        /// </summary>
        public override void Prepare(SignUpParameter parameter)
        {
            user = parameter.User;
        }

        public override async Task Initialize()
        {
            IsLoading = true;
            await base.Initialize();
            // Localization is reloaded explicitly here so the validation messages are set before
            // the form exists and Done can use them.
            ReloadLocalization();

            // The catalog load and the form setup run one after the other, so a slow
            // authentication-type call delays the appearance of the cells.
            await LoadAuthenticationTypes();
            await SetupDataSource();
            IsLoading = false;
        }

        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();
            Title = LocalizationConstants.Keyword.SignUp.Localized();
            CancelButtonText = LocalizationConstants.Keyword.Cancel.Localized();
            DoneButtonText = LocalizationConstants.Keyword.Save.Localized();
            emailRequiredMessage = LocalizationConstants.Keyword.EmailRequiredMessage.Localized();
            emailInvalidMessage = LocalizationConstants.Keyword.EmailInvalidMessage.Localized();
            mobileRequiredMessage = LocalizationConstants.Keyword.MobileRequiredMessage.Localized();
            passwordRequiredMessage = LocalizationConstants.Keyword.PasswordRequiredMessage.Localized();
            passwordNotMatchMessage = LocalizationConstants.Keyword.PasswordNotMatchMessage.Localized();
            passwordLengthNotMatchMessage = LocalizationConstants.Keyword.PasswordLengthNotMatchMessage.Localized();
        }

        protected override void Cancel()
        {
            ShowCancelChangesAlert();
        }


        /// <summary>
        /// The form is closed only when the user confirms; the result carries IsCanceled and the
        /// current user, so the caller can tell a cancel from a completed sign-up.
        /// </summary>
        private async Task ShowCancelChangesAlert()
        {
            // AlertAction.Ok is the first button (OK), meaning the user accepts losing the
            // entered data.
            var result = await platformService.DisplayAlertAsync(string.Empty, LocalizationConstants.Keyword.ChangesWillBeLost.Localized(), LocalizationConstants.Keyword.OK.Localized(), LocalizationConstants.Keyword.Cancel.Localized());

            if (result == AlertAction.Ok)
            {
                var viewModelResult = new SignUpResult
                {
                    IsCanceled = true,
                    User = user
                };

                await navigationService.Close(this, viewModelResult);
            }
        }

        #region ========= DATA SOURCE =========
        private async Task SetupDataSource()
        {
            IsLoading = true;
            fullNameViewModel = new DefaultTextCellViewModel()
            {
                KeyboardType = KeyboardType.Default,
                IsHalfScreen = true,
                Hint = LocalizationConstants.Keyword.FullName.Localized(),
                Value = user?.CusName,
            };

            // The mobile cell uses the numeric keyboard and a 10-character limit; its value later
            // becomes both the lookup account and the SMS target.
            mobileViewModel = new DefaultTextCellViewModel()
            {
                KeyboardType = KeyboardType.Numbers,
                CharactersLimit = 10,
                IsHalfScreen = true,
                Hint = LocalizationConstants.Keyword.Mobile.Localized(),
                Value = user?.Mobile,
            };

            passwordViewModel = new DefaultTextPasswordCellViewModel()
            {
                KeyboardType = KeyboardType.Password,
                IsHalfScreen = true,
                Hint = LocalizationConstants.Keyword.Password.Localized(),
            };

            confirmPasswordViewModel = new DefaultTextPasswordCellViewModel()
            {
                KeyboardType = KeyboardType.Password,
                IsHalfScreen = true,
                Hint = LocalizationConstants.Keyword.ConfirmPassword.Localized(),
            };
            IsLoading = false;
            ReloadDataSource();
        }

        private void ReloadDataSource()
        {
            // A single untitled group whose cell order (mobile, password, confirm, full name) is
            // the on-screen order, independent of the order in which the cells were created;
            // replacing Sections as a whole raises one change notification for the entire list.
            var sectionViewModels = new MvxObservableCollection<CellGroupViewModel>
            {
                new CellGroupViewModel
                {
                    GroupTitle = string.Empty,
                    Cells = new MvxObservableCollection<object>()
                    {
                        mobileViewModel,
                        passwordViewModel, confirmPasswordViewModel, fullNameViewModel
                    }
                },
            };

            Sections = new ListViewGroupViewModel
            {
                SectionViewModels = sectionViewModels,
            };
        }
        #endregion ========= DATA SOURCE =========

        #region ========= LOAD CATALOGS =========
        private async Task LoadAuthenticationTypes()
        {
            authenticationTypes = await dataService.GetAuthenticationTypes();
        }
        #endregion ========= LOAD CATALOGS =========

        private async Task Done()
        {
            if (DoesDataLoadingFailed)
            {
                return;
            }

            // Setting true then false raises two notifications, a pulse the bound view can react
            // to on every tap, while the property rests at false for the next press.
            ShouldClearFocus = true;
            ShouldClearFocus = false;
            isRequiredDataEntered = true;

            // Each field is trimmed and validated even when an earlier one failed, so all
            // required-field errors appear at once; the &= only accumulates the outcome.
            mobileViewModel.Value = mobileViewModel.Value?.Trim();
            mobileViewModel.ValidateRequiredValue(mobileRequiredMessage);
            isRequiredDataEntered &= mobileViewModel.IsValid;

            passwordViewModel.Value = passwordViewModel.Value?.Trim();
            passwordViewModel.ValidateRequiredValue(passwordRequiredMessage);
            isRequiredDataEntered &= passwordViewModel.IsValid;

            if (isRequiredDataEntered)
            {
                // Example: the password "abc12" has length 5, so the length message is shown; the
                // match check below still runs, and on a mismatch its message replaces the length
                // message.
                if (passwordViewModel.Value.Length < 6)
                {
                    passwordViewModel.ErrorMessage = passwordLengthNotMatchMessage;
                    passwordViewModel.IsValid = false;
                    isRequiredDataEntered = false;
                }
                var confirmPassword = confirmPasswordViewModel.Value?.Trim();

                // The ordinal comparison of trimmed values is case-sensitive. "Secret1 " and
                // "Secret1" match after trimming, while "secret1" and "Secret1" do not, and a null
                // confirm value never equals the password.
                if (!passwordViewModel.Value.Equals(confirmPassword, StringComparison.Ordinal))
                {
                    passwordViewModel.ErrorMessage = passwordNotMatchMessage;
                    passwordViewModel.IsValid = false;

                    confirmPasswordViewModel.ErrorMessage = passwordNotMatchMessage;
                    confirmPasswordViewModel.IsValid = false;
                    isRequiredDataEntered = false;
                }
            }

            if (isRequiredDataEntered)
            {
                // Awaited, so the command stays busy until the save finishes; a failure of the
                // lookups or of the verification is tracked and shown.
                try
                {
                    await DoSaveAction();
                }
                catch (Exception exception)
                {
                    trackingService.TrackException(exception);
                    DisplayDataErrorPopup();
                }
            }
        }

        private async Task DoSaveAction()
        {
            // The same parameter object is reused for both lookups, first with the trimmed mobile
            // number as the account and then with the derived address; any non-null customer means
            // the account is taken, and the save stops after an alert.
            CustomerByMobileQueryParameters parameter = new CustomerByMobileQueryParameters
            {
                Account = mobileViewModel.Value.Trim()
            };
            var existCustomerMobile = await dataService.GetCustomer(parameter);

            if (existCustomerMobile != null)
            {
                platformService.DisplayNoResultAlert(string.Empty, LocalizationConstants.Keyword.MobileExisted.Localized(), LocalizationConstants.Keyword.OK.Localized());
                return;
            }

            // The address is "M" plus the trimmed mobile plus a fixed domain suffix, so the mobile
            // " 0123456789 " yields an address starting "M0123456789"; it is also stored as the
            // user's Email below.
            var email = "M" + mobileViewModel.Value.Trim() + "@prilavik.example";
            parameter.Account = email;
            var existCustomerEmail = await dataService.GetCustomer(parameter);

            if (existCustomerEmail != null)
            {
                platformService.DisplayNoResultAlert(string.Empty, LocalizationConstants.Keyword.EmailExisted.Localized(), LocalizationConstants.Keyword.OK.Localized());
                return;
            }

            var verifyParameter = new CodeVerifyParameter
            {
                SendVia = mobileViewModel.Value.Trim(),
                MethodType = (int)SMSType.Register
            };
            // Awaits the code verification screen with the register SMS type; a null or canceled
            // result closes sign-up with no result, discarding the entered data.
            var verifyResult = await navigationService.Navigate<CodeVerifyViewModel, CodeVerifyParameter, CodeVerifyResult>(verifyParameter);

            if (verifyResult == null || verifyResult.IsCanceled == true)
            {
                await navigationService.Close(this);
                return;
            }
            // Loading is shown only from here on; the finally below clears it on every path
            // through the registration, including the success close.
            IsLoading = true;
            if (user == null)
            {
                // A new user is created only when none was prepared; otherwise the prepared one is
                // overwritten field by field, and the full name is taken untrimmed and may be
                // null.
                user = new UserDto();
            }
            user.Email = email;
            user.CusName = fullNameViewModel.Value;
            user.Mobile = mobileViewModel.Value.Trim();
            user.Password = passwordViewModel.Value.Trim();
            user.Address = " ";

            try
            {
                // Exceptions from Register end here as a toast of their message, while exceptions
                // from the lookups and the verification screen above propagate to the catch in
                // Done.
                var result = await dataService.Register(user);

                if (result == null)
                {
                    platformService.DisplayToast(LocalizationConstants.Keyword.Failed.Localized(), 3.0);
                    return;
                }

                if (result != null)
                {
                    platformService.DisplayToast(LocalizationConstants.Keyword.Success.Localized(), 3.0);
                    // The reload flag is set in the shared navigation state before closing, so
                    // code that reads that key afterwards sees it set; the result carries the user
                    // returned by the service, not the local one.
                    navigationState.Set(CoreConstants.UserShouldReloadKey, true);
                    var viewModelResult = new SignUpResult
                    {
                        User = result
                    };

                    await navigationService.Close(this, viewModelResult);
                    return;
                }

                platformService.DisplayToast(LocalizationConstants.Keyword.Failed.Localized(), 3.0);
                return;
            }
            catch (Exception ex)
            {
                platformService.DisplayToast(ex.Message, 3.0);
                return;
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
