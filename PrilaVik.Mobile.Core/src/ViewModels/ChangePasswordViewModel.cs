/*
 * Runs the password change screen. Prepare stores the incoming ChangePasswordDto, and Initialize
 * builds three password cells: original, new and confirmation. The done command checks the cells,
 * then looks up the customer by the dto's Mobile and awaits CodeVerifyViewModel for a code check.
 * Only after a result that is not cancelled does it send the change through dataService. On
 * success it sets a reload flag in navigationState and closes with the returned dto. Prepare must
 * run before Initialize, and Initialize must run before Done, because Done reads the dto and the
 * cells.
 */
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System;
using System.Threading.Tasks;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class ChangePasswordViewModel : ViewModelBase<ChangePasswordParameter, ChangePasswordResult>
    {
        /// <summary>
        /// Used for two calls: the customer lookup by mobile and the password change itself.
        /// </summary>
        private readonly IBrilanixService dataService;
        /// <summary>
        /// Written once, only after a successful change, under
        /// CoreConstants.ChangePasswordShouldReloadKey, so that another screen can read the flag.
        /// </summary>
        private readonly INavigationState navigationState;

        /// <summary>
        /// The three entry cells are created in SetupDataSource and stay null until Initialize has
        /// run. Done and DoSaveAction read their Value, IsValid and ErrorMessage.
        /// </summary>
        private DefaultTextPasswordCellViewModel originalPasswordViewModel;
        private DefaultTextPasswordCellViewModel passwordViewModel;
        private DefaultTextPasswordCellViewModel confirmPasswordViewModel;

        /// <summary>
        /// Comes from Prepare and supplies Mobile for the customer lookup. It receives
        /// OriginalPassword and NewPassword just before saving, and it is handed back unchanged on
        /// Cancel.
        /// </summary>
        private ChangePasswordDto password;

        private ListViewGroupViewModel sections;
        public ListViewGroupViewModel Sections
        {
            get => sections;
            set
            {
                sections = value;
                // Raising the change lets the bound list rebuild from the new group set.
                RaisePropertyChanged(() => Sections);
            }
        }

        private bool shouldClearFocus;
        /// <summary>
        /// Done sets this to true and then straight back to false, so a bound view sees a change to
        /// true on each press and the value is ready for the next one.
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

        /// <summary>
        /// Reset to true at the start of each Done and narrowed with &amp;= and direct false
        /// assignments. Only a true value at the end leads to saving.
        /// </summary>
        private bool isRequiredDataEntered;

        private MvxAsyncCommand doneCommand;
        public MvxAsyncCommand DoneCommand
        {
            get
            {
                // Created on first access and reused after that, so every binding gets the same
                // command instance.
                doneCommand = doneCommand ?? new MvxAsyncCommand(() => Done());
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

        /// <summary>
        /// These validation texts are filled by ReloadLocalization, which Initialize calls before
        /// any Done can run.
        /// </summary>
        private string passwordRequiredMessage;
        private string passwordNotMatchMessage;
        private string passwordLengthNotMatchMessage;

        public ChangePasswordViewModel(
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
            ILocalStorageService localStorageService)
            : base(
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
            this.navigationState = navigationState;
            this.dataService = dataService;
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so the dto is already in place when the
        /// screen sets itself up.
        /// </summary>
        public override void Prepare(ChangePasswordParameter parameter)
        {
            password = parameter.Password;
        }

        public async override Task Initialize()
        {
            IsLoading = true;

            await base.Initialize();

            // Localization runs first so that the validation messages Done uses are set.
            // SetupDataSource then builds the cells with their localized hints.
            ReloadLocalization();
            await SetupDataSource();

            IsLoading = false;
        }

        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();

            Title = LocalizationConstants.Keyword.ChangePassword.Localized();
            CancelButtonText = LocalizationConstants.Keyword.Cancel.Localized();
            DoneButtonText = LocalizationConstants.Keyword.Save.Localized();

            passwordRequiredMessage = LocalizationConstants.Keyword.PasswordRequiredMessage.Localized();
            passwordNotMatchMessage = LocalizationConstants.Keyword.PasswordNotMatchMessage.Localized();
            passwordLengthNotMatchMessage = LocalizationConstants.Keyword.PasswordLengthNotMatchMessage.Localized();
        }

        /// <summary>
        /// The caller gets IsCanceled together with the dto it passed in, so it can keep its
        /// earlier value.
        /// </summary>
        protected override void Cancel()
        {
            navigationService.Close(this, new ChangePasswordResult() { IsCanceled = true, Password = password });
        }

        #region Preparing Data

        /// <summary>
        /// The method contains no await and finishes synchronously. The async signature only lets
        /// Initialize await it.
        /// </summary>
        private async Task SetupDataSource()
        {
            IsLoading = true;

            originalPasswordViewModel = new DefaultTextPasswordCellViewModel()
            {
                KeyboardType = KeyboardType.Password,
                IsHalfScreen = true,
                Hint = LocalizationConstants.Keyword.OriginalPassword.Localized()
            };

            passwordViewModel = new DefaultTextPasswordCellViewModel()
            {
                KeyboardType = KeyboardType.Password,
                IsHalfScreen = true,
                Hint = LocalizationConstants.Keyword.NewPassword.Localized()
            };

            confirmPasswordViewModel = new DefaultTextPasswordCellViewModel()
            {
                KeyboardType = KeyboardType.Password,
                IsHalfScreen = true,
                Hint = LocalizationConstants.Keyword.ConfirmPassword.Localized()
            };

            IsLoading = false;

            // This must come after the cells are created, because the list holds these exact
            // references.
            ReloadDataSource();
        }

        private void ReloadDataSource()
        {
            // Replacing Sections as a whole raises a single change. The order of Cells is the
            // display order: original, new, then confirmation.
            Sections = new ListViewGroupViewModel()
            {
                SectionViewModels = new MvvmCross.ViewModels.MvxObservableCollection<CellGroupViewModel>()
                {
                    new CellGroupViewModel()
                    {
                        GroupTitle = string.Empty,
                        Cells = new MvvmCross.ViewModels.MvxObservableCollection<object>
                        {
                            originalPasswordViewModel,
                            passwordViewModel,
                            confirmPasswordViewModel,
                        }
                    }
                }
            };
        }

        #endregion Preparing Data

        private async Task Done()
        {
            // The flag comes from the base class. When it is set, pressing done does nothing.
            if (DoesDataLoadingFailed) return;

            ShouldClearFocus = true;
            ShouldClearFocus = false;

            isRequiredDataEntered = true;

            // The trimmed text is written back, so the cell shows what will be checked. A null
            // Value stays null through ?.
            originalPasswordViewModel.Value = originalPasswordViewModel.Value?.Trim();
            originalPasswordViewModel.ValidateRequiredValue(passwordRequiredMessage);
            isRequiredDataEntered &= originalPasswordViewModel.IsValid;

            passwordViewModel.Value = passwordViewModel.Value?.Trim();
            passwordViewModel.ValidateRequiredValue(passwordRequiredMessage);
            isRequiredDataEntered &= passwordViewModel.IsValid;

            if (isRequiredDataEntered)
            {
                // A new password needs at least 6 characters after trimming: "abcdef" passes and
                // "abc12" fails. This check does not skip the match check below. If both fail, the
                // mismatch message replaces the length message on the new-password cell.
                if (passwordViewModel.Value.Length < 6)
                {
                    passwordViewModel.ErrorMessage = passwordLengthNotMatchMessage;
                    passwordViewModel.IsValid = false;

                    isRequiredDataEntered = false;
                }

                // The confirmation is trimmed only locally and is not checked as required. A null
                // or empty confirmation simply fails the Equals below.
                var confirmPassword = confirmPasswordViewModel.Value?.Trim();
                // The ordinal comparison is exact and case-sensitive, so "Secret1" and "secret1"
                // do not match and both cells are marked with the mismatch message.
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
                // Awaited, so the command stays busy until verification and saving finish; a
                // failure is tracked and shown, and the loading state is cleared.
                try
                {
                    await DoSaveAction();
                }
                catch (Exception exception)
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
        /// Verification comes before saving. The customer's mobile is looked up from the dto, the
        /// user proves they control it on the code screen, and only then is the change sent.
        /// </summary>
        private async Task DoSaveAction()
        {
            var queryParameters = new CustomerByMobileQueryParameters()
            {
                Account = password.Mobile
            };

            var customer = await dataService.GetCustomer(queryParameters);

            // Navigate waits until CodeVerifyViewModel closes. SendVia is null when no customer
            // was found, and method type 1 is passed as is.
            var verifyResult = await navigationService.Navigate<CodeVerifyViewModel, CodeVerifyParameter, CodeVerifyResult>(new CodeVerifyParameter
            {
                SendVia = customer?.Mobile,
                MethodType = 1
            });

            // If there is no result or the user cancelled, this screen closes as well, without
            // passing a ChangePasswordResult object.
            if (verifyResult == null || verifyResult.IsCanceled)
            {
                await navigationService.Close(this);
                return;
            }

            // Loading is set only after verification, so it is not active while the code screen is
            // shown.
            IsLoading = true;

            password = password ?? new ChangePasswordDto();
            // The values were already trimmed in Done, so trimming again does not change them.
            password.OriginalPassword = originalPasswordViewModel.Value.Trim();
            password.NewPassword = passwordViewModel.Value.Trim();

            var result = await dataService.ChangePassword(password);

            IsLoading = false;

            // Any non-null result counts as success and becomes the Password handed back to the
            // caller.
            if (result != null)
            {
                platformService.DisplayToast(LocalizationConstants.Keyword.Success.Localized(), 3);

                // The flag is set before Close, so it is already in place when the caller resumes.
                navigationState.Set(CoreConstants.ChangePasswordShouldReloadKey, true);

                await navigationService.Close(this, new ChangePasswordResult() { Password = result });
            }
            else
            {
                // On failure the screen stays open with the entered values, so the user can press
                // done again.
                platformService.DisplayToast(LocalizationConstants.Keyword.Failed.Localized(), 3);
            }
        }
    }
}
