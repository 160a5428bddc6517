/*
 * Runs a code verification screen. Prepare stores the destination and method type, and Initialize
 * immediately requests a code through GetCode, keeping the key id the service returns. The done
 * command requires a non-empty code and checks it together with that key id. A valid check closes
 * with a default CodeVerifyResult. An invalid check shows an alert and keeps the screen open, and
 * Cancel closes with IsCanceled set. GetCodeCommand requests another code, replacing the stored
 * key id, so only the latest request is checked.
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
    public class CodeVerifyViewModel : ViewModelBase<CodeVerifyParameter, CodeVerifyResult>
    {
        private readonly IBrilanixService dataService;
        private readonly INavigationState navigationState;

        /// <summary>
        /// The code entry cell is built in SetupDataSource and read by Done and DoSaveAction.
        /// </summary>
        private DefaultTextCellViewModel codeViewModel;
        /// <summary>
        /// Holds the fixed instruction text shown above the code entry.
        /// </summary>
        private SimpleTextCellViewModel messageViewModel;
        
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
                // Created on first access and reused after that, like GetCodeCommand below.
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


        private MvxCommand getCodeCommand;
        public MvxCommand GetCodeCommand
        {
            get
            {
                // GetCode is async void, so the command returns at once while the request keeps
                // running.
                getCodeCommand = getCodeCommand ?? new MvxCommand(() => GetCode());
                return getCodeCommand;
            }
        }

        private string getCodeButtonText;
        public string GetCodeButtonText
        {
            get => getCodeButtonText;
            set
            {
                getCodeButtonText = value;
                RaisePropertyChanged(() => GetCodeButtonText);
            }
        }

        private string codeRequiredMessage;

        /// <summary>
        /// The destination passed to GetVerifyCode. It is null when the parameter or its SendVia
        /// was null.
        /// </summary>
        private string sendVia;

        /// <summary>
        /// Guid.Empty until a request returns a key. Each GetCode overwrites it, and an empty value
        /// from the service is treated as a failed send.
        /// </summary>
        private Guid currentKeyId;

        private int methodType;

        public CodeVerifyViewModel(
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

        public override void Prepare(CodeVerifyParameter parameter)
        {
            sendVia = parameter?.SendVia;
            // A null parameter falls back to method type 1, the same value ChangePasswordViewModel
            // passes.
            methodType = parameter == null ? 1 : parameter.MethodType;
        }

        public async override Task Initialize()
        {
            IsLoading = true;

            await base.Initialize();
            
            // GetCode is not awaited, so the code request runs while the labels and cells are
            // being set up. IsLoading turns false without waiting for it.
            GetCode();
            ReloadLocalization();
            await SetupDataSource();

            IsLoading = false;
        }

        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();

            Title = LocalizationConstants.Keyword.CodeVerify.Localized();
            CancelButtonText = LocalizationConstants.Keyword.Cancel.Localized();
            DoneButtonText = LocalizationConstants.Keyword.Verify.Localized();
            GetCodeButtonText = LocalizationConstants.Keyword.ResendCode.Localized();

            codeRequiredMessage = LocalizationConstants.Keyword.CodeRequiredMessage.Localized();
        }

        protected override void Cancel()
        {
            // IsCanceled tells the caller to stop. ChangePasswordViewModel then closes itself
            // without saving.
            navigationService.Close(this, new CodeVerifyResult { IsCanceled = true });
        }

        #region Preparing Data

        /// <summary>
        /// The method contains no await and finishes synchronously. It is async only so that
        /// Initialize can await it.
        /// </summary>
        private async Task SetupDataSource()
        {
            IsLoading = true;

            messageViewModel = new SimpleTextCellViewModel()
            {
                Text = LocalizationConstants.Keyword.CodeVerifyMessage.Localized()
            };

            codeViewModel = new DefaultTextCellViewModel()
            {
                KeyboardType = KeyboardType.Default,
                IsHalfScreen = true,
                Hint = LocalizationConstants.Keyword.CodeVerify.Localized(),
            };

            IsLoading = false;

            ReloadDataSource();
        }

        private void ReloadDataSource()
        {
            // Cells are shown in order: the message first, then the code entry.
            Sections = new ListViewGroupViewModel()
            {
                SectionViewModels = new MvvmCross.ViewModels.MvxObservableCollection<CellGroupViewModel>()
                {
                    new CellGroupViewModel()
                    {
                        GroupTitle = string.Empty,
                        Cells = new MvvmCross.ViewModels.MvxObservableCollection<object>
                        {
                            messageViewModel,
                            codeViewModel,
                        }
                    }
                }
            };
        }

        #endregion Preparing Data

        private async Task Done()
        {
            // When the base class reports that loading failed, pressing done does nothing.
            if (DoesDataLoadingFailed) return;

            // Pulses true then false, so a bound view sees a change on each press.
            ShouldClearFocus = true;
            ShouldClearFocus = false;

            isRequiredDataEntered = true;

            // The trimmed code is written back to the cell. A null Value stays null through ?.
            codeViewModel.Value = codeViewModel.Value?.Trim();
            codeViewModel.ValidateRequiredValue(codeRequiredMessage);
            isRequiredDataEntered &= codeViewModel.IsValid;

            if (isRequiredDataEntered)
            {
                // DoSaveAction catches its own exceptions, so none reach the command.
                await DoSaveAction();
            }
        }

        private async Task DoSaveAction()
        {
            IsLoading = true;

            try
            {
                // KeyID ties the entered code to the latest request. If that request has not
                // finished or returned empty, Guid.Empty is sent.
                var queryParameters = new CheckValidRandomCodeQueryParameters()
                {
                    KeyID = currentKeyId,
                    Code = codeViewModel.Value.Trim()
                };

                var result = await dataService.GetCheckValidRandomCode(queryParameters);

                // A null result and a result with IsValid false are handled alike, with the
                // invalid-code alert.
                if (result != null && result.IsValid)
                {
                    // A new CodeVerifyResult has IsCanceled false, which the caller reads as
                    // verified.
                    await navigationService.Close(this, new CodeVerifyResult());
                }
                else
                {
                    await platformService.DisplayAlertAsync(
                        LocalizationConstants.Keyword.CodeVerify.Localized(),
                        LocalizationConstants.Keyword.CodeVerifyInvalid.Localized(),
                        LocalizationConstants.Keyword.OK.Localized());
                }
            }
            catch (Exception exception)
            {
                // A failed check, such as a network failure, is tracked and shown; the screen stays
                // open.
                trackingService.TrackException(exception);
                DisplayDataErrorPopup();
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Used both at start-up and for resend. The alert for an empty key and the toast for a
        /// sent code tell the user the outcome.
        /// </summary>
        private async void GetCode()
        {
            if (DoesDataLoadingFailed) return;

            currentKeyId = await dataService.GetVerifyCode(sendVia, methodType);

            // An empty Guid from the service means the code could not be sent.
            if (currentKeyId.Equals(Guid.Empty))
            {
                await platformService.DisplayAlertAsync(
                    LocalizationConstants.Keyword.CodeVerify.Localized(),
                    LocalizationConstants.Keyword.CodeVerifySentFailed.Localized(),
                    LocalizationConstants.Keyword.OK.Localized());
            }
            else
            {
                platformService.DisplayToast(LocalizationConstants.Keyword.CodeVerifyHasSent.Localized(), 3);
            }
        }

    }
}
