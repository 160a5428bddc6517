/*
 * Drives the sign-up and change-password forms. Values are typed into numbered cells of the first
 * section and Done is tapped, then each cell's error is read. The verification code is taken from
 * what the test server records. Fill, Done, DoneTwice and EnterCode address cells by binding path
 * through Cells plus an index, so the order of the values must match the order of the form's
 * cells.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Android.Device;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Core.ViewModels.Base;
using Keyword = PrilaVik.Mobile.Core.Services.Constants.LocalizationConstants.Keyword;

namespace PrilaVik.Tests.Jobs
{
    /// <summary>
    /// Jobs 4 and 5: sign up, and change the password, each after a code the server sends.
    /// </summary>
    [Collection("Device")]
    public class SignUpPasswordTests
    {
        /// <summary>
        /// Binding path prefix of the first section's cells; an index and ".Value" complete it.
        /// </summary>
        private const string Cells = "Sections.SectionViewModels.0.Cells.";
        /// <summary>
        /// A mobile that has no account when each test starts.
        /// </summary>
        private const string NewMobile = "0987654321";

        [Fact]
        public async Task SignUpWithTheSentCodeRegistersACustomerWhoCanSignIn()
        {
            using var app = await App.Start();
            await app.Device.Tap("SignUpCommand");
            // The values fill the mobile, password, confirmation and name cells.
            await DoneTwice(app, NewMobile, "abcdef", "abcdef", "Lan Pham");
            // Two taps must still send only one code.
            Assert.Single(app.Server.Output, line => line.StartsWith($"Verification code for {NewMobile} "));
            var first = app.Server.CodeSentTo(NewMobile);
            // Asking again sends a new code, so the first one must then be refused.
            await app.Device.Tap("GetCodeCommand");
            await EnterCode(app, first);
            Assert.Equal(Keyword.CodeVerifyInvalid.Localized(), app.Device.Prompt.Message);
            // Answer "0" dismisses the prompt, leaving the code form open for the latest code.
            await app.Device.Answer("0");
            await EnterCode(app, app.Server.CodeSentTo(NewMobile));

            Assert.Equal(Keyword.Success.Localized(), DeviceScreen.Toasts.Last());
            // Sign-in opens with the new mobile already filled in.
            Assert.Equal(NewMobile, Assert.IsAssignableFrom<SignInViewModel>(app.Device.ViewModel).UserName);
            await app.SignIn(NewMobile, "abcdef");
            Assert.IsType<HomeViewModel>(app.Device.ViewModel);
        }

        [Fact]
        public async Task SignUpShowsEachCheckAndCancelAsksFirst()
        {
            using var app = await App.Start();
            // This account is made beforehand; its email is what the test expects the form to
            // clash with once mobile 0922222222 is entered below.
            await app.Server.Data.Register(new UserDto { Mobile = "0911111111", Email = "M0922222222@prilavik.example", Password = "abcdef" });
            await app.Device.Tap("SignUpCommand");

            // On an empty form, the mobile and password are required, while the confirmation and
            // the name show no error.
            Assert.Equal(Errors(Keyword.MobileRequiredMessage, Keyword.PasswordRequiredMessage, null, null), await Done(app));
            // A three-letter password fails the length check on the password cell only.
            Assert.Equal(Errors(null, Keyword.PasswordLengthNotMatchMessage, null, null), await Done(app, "0901234567", "abc", "abc"));
            // null keeps the earlier mobile, and the mismatch is flagged on both password cells.
            Assert.Equal(Errors(null, Keyword.PasswordNotMatchMessage, Keyword.PasswordNotMatchMessage, null), await Done(app, null, "abcdef", "abcdeg"));
            // The screen dump must show the confirmation cell's value, state and error text.
            Assert.Contains($"Value: \"abcdeg\", Prefix: null, CharactersLimit: 0, IsValid: False, DefaultErrorMessage: null, ErrorMessage: \"{Keyword.PasswordNotMatchMessage.Localized()}\"", app.Device.Screen());
            // With the confirmation fixed, the form passes its checks, but the mobile still
            // belongs to the sample customer.
            await Done(app, null, null, "abcdef");
            Assert.Equal(Keyword.MobileExisted.Localized(), app.Device.Prompt.Message);
            await app.Device.Answer("0");
            await Done(app, "0922222222");
            Assert.Equal(Keyword.EmailExisted.Localized(), app.Device.Prompt.Message);
            await app.Device.Answer("0");

            // Leaving a form with changes asks first: "1" stays on sign-up, while "0" leaves for
            // sign-in.
            await app.Device.Tap("CancelCommand");
            Assert.Equal(Keyword.ChangesWillBeLost.Localized(), app.Device.Prompt.Message);
            await app.Device.Answer("1");
            Assert.IsType<SignUpViewModel>(app.Device.ViewModel);
            await app.Device.Tap("CancelCommand");
            await app.Device.Answer("0");
            Assert.IsAssignableFrom<SignInViewModel>(app.Device.ViewModel);
        }

        [Fact]
        public async Task ChangePasswordWithTheSentCodeReplacesThePassword()
        {
            using var app = await OpenChangePassword();
            // The cells are the current password, the new one and its confirmation.
            await DoneTwice(app, App.Password, "newpass1", "newpass1");
            Assert.Single(app.Server.Output, line => line.StartsWith($"Verification code for {App.Mobile} "));
            await EnterCode(app, app.Server.CodeSentTo(App.Mobile));

            Assert.Equal(Keyword.Success.Localized(), DeviceScreen.Toasts.Last());
            Assert.IsType<CustomerViewModel>(app.Device.ViewModel);
            // Signing in on the server fails with the old password and works with the new one.
            Assert.Null(await app.Server.Authentication.LoginAsync(App.Mobile, App.Password));
            Assert.NotNull(await app.Server.Authentication.LoginAsync(App.Mobile, "newpass1"));
        }

        [Fact]
        public async Task ChangePasswordShowsEachCheck()
        {
            using var app = await OpenChangePassword();

            // The change-password form has three cells; empty, both password cells are required.
            Assert.Equal(Errors(Keyword.PasswordRequiredMessage, Keyword.PasswordRequiredMessage, null), await Done(app));
            Assert.Equal(Errors(null, Keyword.PasswordLengthNotMatchMessage, null), await Done(app, App.Password, "abc", "abc"));
            Assert.Equal(Errors(null, Keyword.PasswordNotMatchMessage, Keyword.PasswordNotMatchMessage), await Done(app, null, "abcdef", "abcdeg"));
        }

        [Fact]
        public async Task AnExpiredCodeIsNotValid()
        {
            // A code lasts one second, so after the 1.5 second wait below it has expired.
            using var app = await App.Start(false, "--CodeLifetime", "00:00:01");
            await app.Device.Tap("SignUpCommand");
            await Done(app, NewMobile, "abcdef", "abcdef");
            await Task.Delay(1500);
            await EnterCode(app, app.Server.CodeSentTo(NewMobile));

            Assert.Equal(Keyword.CodeVerifyInvalid.Localized(), app.Device.Prompt.Message);
        }

        /// <summary>
        /// Signs in, then opens the customer screen from the Account tab and taps its Change Password.
        /// </summary>
        private static async Task<App> OpenChangePassword()
        {
            var app = await App.Start(signIn: true);
            await app.Device.Tap(Keyword.Account.Localized());
            await app.Device.TapRow("DataSource.0.ActionsSectionList", 0);
            await app.Device.Tap("Sections.FooterViewModel.ChangePasswordCommand");
            return app;
        }

        /// <summary>
        /// Types the values into the form's cells in order (null skips one), taps Done and returns
        /// each cell's error, or null where the cell is valid.
        /// </summary>
        private static async Task<string[]> Done(App app, params string[] values)
        {
            await Fill(app, values);
            // Sections is read by reflection because the form's type differs between sign-up and
            // change password; it is taken before Done, so its cells can still be read if Done
            // moves to another screen.
            var sections = (ListViewGroupViewModel)app.Device.ViewModel.GetType().GetProperty("Sections").GetValue(app.Device.ViewModel);
            await app.Device.Tap("DoneCommand");
            // Each cell gives null where it is valid and its error text otherwise.
            return sections.SectionViewModels[0].Cells.Cast<BaseTextValidatableCellViewModel>()
                .Select(cell => cell.IsValid ? null : cell.ErrorMessage).ToArray();
        }

        /// <summary>
        /// Types the values into the form's cells in order (null skips one).
        /// </summary>
        private static async Task Fill(App app, string[] values)
        {
            for (var index = 0; index < values.Length; index++)
            {
                // A null entry skips the cell, which keeps whatever text it already held.
                if (values[index] != null)
                {
                    await app.Device.Type(Cells + index + ".Value", values[index]);
                }
            }
        }

        /// <summary>
        /// Fills the form and taps Done twice quickly: the second tap comes before the first is
        /// handled.
        /// </summary>
        private static async Task DoneTwice(App app, params string[] values)
        {
            await Fill(app, values);
            // The command is fetched by reflection, so it can be run directly without going
            // through the device's tap.
            var done = (ICommand)app.Device.ViewModel.GetType().GetProperty("DoneCommand").GetValue(app.Device.ViewModel);
            // Both runs happen in one main-thread callback, so the second starts before the first
            // has been handled; the lambda returns 0 only because OnMainThread takes a function.
            DeviceScreen.OnMainThread(() =>
            {
                done.Execute(null);
                done.Execute(null);
                return 0;
            });
            await app.Device.WaitUntilIdle();
        }

        /// <summary>
        /// A null key stays null, so it matches a valid cell.
        /// </summary>
        private static string[] Errors(params string[] keys) => keys.Select(key => key?.Localized()).ToArray();

        private static async Task EnterCode(App app, string code)
        {
            // The code goes into cell 1 of the verification form.
            await app.Device.Type(Cells + "1.Value", code);
            await app.Device.Tap("DoneCommand");
        }
    }
}
