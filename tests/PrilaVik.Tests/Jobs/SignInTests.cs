/*
 * Tests the sign-in screen end to end: its information text and links, password reset, the sign-up
 * and language dialogs, and a sign-in that stores the user's details and tokens. It also covers
 * sign-out, which clears them and makes the server reject the refresh token, a rejected password,
 * an expired session, and browsing as a guest.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Device;
using Android.Widget;
using MvvmCross;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Core.ViewModels.Settings;
using PrilaVik.Mobile.Droid;

namespace PrilaVik.Tests.Jobs
{
    [Collection("Device")]
    public class SignInTests
    {
        /// <summary>
        /// The bearer token is read from secure storage through the app's IoC container, which is
        /// static and shared by every device test.
        /// </summary>
        private static string Token => Mvx.IoCProvider.Resolve<ISecureStorageService>().Load("bearerToken");

        /// <summary>
        /// Job 2: the sign-in screen's information text and links, signing in, and signing out from
        /// the Account tab.
        /// </summary>
        [Fact]
        public async Task SignsInAndOut()
        {
            using var app = await App.Start();
            var device = app.Device;
            // IsAssignableFrom accepts any view-model derived from SignInViewModel.
            var signIn = Assert.IsAssignableFrom<SignInViewModel>(device.ViewModel);
            Assert.NotEmpty(signIn.InformationText);
            Assert.Equal(signIn.InformationText, ((TextView)device.Activity.FindViewById(Resource.Id.informationText)).Text);
            // First a number with no account and then the sample customer's; each time the reset
            // screen must open with the typed number filled in.
            foreach (var userName in new[] { "0900000000", App.Mobile })
            {
                await device.Type("UserName", userName);
                await device.Tap("ResetPasswordCommand");
                Assert.Equal(userName, Assert.IsType<ResetPasswordViewModel>(device.ViewModel).UserName);
                await device.Tap("ResetPasswordCommand");
                await device.Back();
            }

            // Only the sample customer's number must have produced a reset message, and splitting
            // at ':' drops what follows the name.
            Assert.Equal(new[] { $"Password reset message for {App.Mobile}" }, app.Server.Output.Where(line => line.StartsWith("Password reset")).Select(line => line.Split(':')[0]));
            // The sign-in button is still disabled at this point, before the password has been
            // typed.
            Assert.False(signIn.SignInButtonEnabled);
            await device.Tap("SignUpCommand");
            Assert.IsType<SignUpViewModel>(device.ViewModel);
            await device.Back();
            await device.Tap("LanguageCommand");
            Assert.IsType<LanguagesDialogViewModel>(device.ViewModel);
            await device.Back();

            await app.SignIn(App.Mobile, App.Password);
            Assert.True(signIn.SignInButtonEnabled);
            Assert.IsType<HomeViewModel>(device.ViewModel);
            var localStorage = Mvx.IoCProvider.Resolve<ILocalStorageService>();
            Assert.Equal(App.Mobile, localStorage.Load("UserName"));
            // The stored user id must match the one the test server gives the sample customer.
            Assert.Equal("0b6e6f9a-1c2d-4e5f-8a9b-000000000001", localStorage.Load("UserID"));
            Assert.NotEmpty(Token);
            // The refresh token is kept before signing out so it can be tried against the server
            // afterwards.
            var refreshToken = Mvx.IoCProvider.Resolve<ISecureStorageService>().Load("refreshToken");

            await device.Tap(LocalizationConstants.Keyword.Account.Localized());
            // Account row 4 signs out, and the answer "0" confirms the prompt.
            await device.TapRow("DataSource.0.ActionsSectionList", 4);
            await device.Answer("0");
            Assert.IsAssignableFrom<SignInViewModel>(device.ViewModel);
            Assert.Null(Token);
            Assert.Null(localStorage.Load("UserName"));
            // A 401 proves that signing out also revoked the refresh token on the server.
            var refresh = await app.Server.Client.SendAsync(HttpMethod.Post, "api/auth/refresh", new { RefreshToken = refreshToken });
            Assert.Equal(HttpStatusCode.Unauthorized, refresh.StatusCode);
        }

        [Fact]
        public async Task WrongPasswordShowsAnAlertAndStays()
        {
            using var app = await App.Start();
            await app.SignIn(App.Mobile, "wrong1");
            // The prompt shows the localized incorrect-login text, the screen stays, and no token
            // is stored.
            Assert.Equal(LocalizationConstants.Keyword.IncorrectLoginOrPassword.Localized(), app.Device.Prompt.Message);
            Assert.IsAssignableFrom<SignInViewModel>(app.Device.ViewModel);
            Assert.Null(Token);
        }

        /// <summary>
        /// Once the refresh token has expired, the next request signs the user out and sign-in
        /// replaces every screen.
        /// </summary>
        [Fact]
        public async Task ExpiredSessionLeadsBackToSignIn()
        {
            // The bearer token lasts one second and the refresh token five, so both have expired
            // after the wait below.
            using var app = await App.Start(true, "--BearerTokenLifetime", "00:00:01", "--RefreshTokenLifetime", "00:00:05");
            await app.Device.TapRow("DataSource.0.ActionsSectionList", 3);
            Assert.IsType<CardViewModel>(app.Device.ViewModel);
            await Task.Delay(5000);
            // The scroll asks for the next page, and that request finds the session expired.
            await app.Device.Scroll("ModelList");
            // LoginActivity must be the only activity left, proving sign-in replaced every other
            // screen.
            Assert.Equal(new[] { "LoginActivity" }, DeviceScreen.Activities.Select(activity => activity.GetType().Name));
            Assert.Null(Token);
        }

        /// <summary>
        /// Job 3: a guest browses the service, promotion and showroom dialogs from sign-in.
        /// </summary>
        [Fact]
        public async Task GuestBrowsesTheDialogs()
        {
            using var app = await App.Start();
            var device = app.Device;
            // FirstCommand opens the category dialog without signing in; the tabs are then tapped
            // by their localized labels.
            await device.Tap("FirstCommand");
            Assert.IsType<CategoryDialogViewModel>(device.ViewModel);
            await device.TapRow("ModelList", 0);
            Assert.IsType<ServiceDialogViewModel>(device.ViewModel);
            await device.TapRow("ModelList", 0);
            Assert.IsType<ServiceDetailsViewModel>(device.ViewModel);
            await device.Back();
            await device.Tap(LocalizationConstants.Keyword.Promotion.Localized());
            Assert.IsType<PromotionDialogViewModel>(device.ViewModel);
            await device.TapRow("ModelList", 0);
            Assert.IsType<PromotionDetailsViewModel>(device.ViewModel);
            await device.Back();
            await device.Tap(LocalizationConstants.Keyword.Showroom.Localized());
            Assert.IsType<ShowroomDialogViewModel>(device.ViewModel);
            // Service leads back to the category dialog.
            await device.Tap(LocalizationConstants.Keyword.Service.Localized());
            Assert.IsType<CategoryDialogViewModel>(device.ViewModel);
        }
    }
}
