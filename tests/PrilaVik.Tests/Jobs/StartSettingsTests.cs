using System.Linq;
using System.Threading.Tasks;
using Android.Device;
using Android.Views;
using I18NPortable;
using MvvmCross;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Core.ViewModels.Settings;
using PrilaVik.Mobile.Droid;
using PrilaVik.Tests.Server;
using static PrilaVik.Mobile.Core.Services.Constants.LocalizationConstants;

namespace PrilaVik.Tests.Jobs
{
    [Collection("Device")]
    public class StartSettingsTests
    {
        private const string Actions = "DataSource.0.ActionsSectionList";

        private static string Stored(string key) => Mvx.IoCProvider.Resolve<ILocalStorageService>().Load(key);

        /// <summary>
        /// Reopens the app once every screen of it is closed.
        /// </summary>
        private static async Task Restart(Device device)
        {
            DeviceScreen.Activities.Reverse().ToList().ForEach(activity => activity.Finish());
            await device.Start();
        }

        /// <summary>
        /// Job 1: the launch screen's links open the site its description names and an unreachable
        /// address is refused; the address taken leads to sign-in, which the next start and the
        /// Customer and Home tabs show until the user signs in; then the next start opens the main
        /// screen, whose Account footer opens the server's privacy address.
        /// </summary>
        [Fact]
        public async Task FirstRunKeepsTheAddressForTheNextStart()
        {
            var device = new Device();
            await device.Start();
            await device.Tap("ContactUsCommand");
            await device.Tap("VisitWebsiteCommand");
            Assert.Equal(new[] { "https://appvendor.example", "https://appvendor.example" }, DeviceScreen.OpenedUrls);
            await device.Tap("SignInCommand");
            await device.Answer("0", "127.0.0.1:1");
            Assert.Equal(Keyword.DomainWebsiteNotResponding.Localized(), device.Prompt.Message);

            using var app = await App.Start();
            Assert.Equal(app.Server.Client.Host, Stored(SettingsViewModel.DomainKey));
            await Restart(app.Device);
            foreach (var tab in new[] { Keyword.Customer, Keyword.Home })
            {
                Assert.IsAssignableFrom<SignInViewModel>(app.Device.ViewModel);
                await app.Device.Back();
                Assert.IsType<MainViewModel>(app.Device.ViewModel);
                await app.Device.Tap(tab.Localized());
            }

            await app.SignIn(App.Mobile, App.Password);
            await Restart(app.Device);
            Assert.IsType<HomeViewModel>(app.Device.ViewModel);
            await app.Device.Tap(Keyword.Account.Localized());
            await app.Device.Tap("FooterViewModel.PrivacyPolicyCommand");
            Assert.Equal("https://prilavik.example/privacy", DeviceScreen.OpenedUrls.Last());
        }

        /// <summary>
        /// Job 12: the language chosen is stored, titles the next screens and outlasts a restart;
        /// Settings clears the cache, shows the domain and re-checks it, and changing the domain
        /// signs out, forgets the language and asks the address, then offers sign-in again.
        /// </summary>
        [Fact]
        public async Task LanguageAndSettings()
        {
            using var app = await App.Start(true);
            var device = app.Device;
            await device.Tap(Keyword.Account.Localized());
            await device.TapRow(Actions, 3);
            await device.TapRow("Languages", 0);
            Assert.Equal("en", Stored(CoreConstants.CurrentLanguageKey));
            Assert.Equal("Languages", Assert.IsType<LanguagesViewModel>(device.ViewModel).Title);
            await device.Tap("CancelCommand");
            await device.Tap("Home");
            Assert.Equal("Home", Assert.IsType<HomeViewModel>(device.ViewModel).Title);
            await Restart(device);
            await device.Tap("Account");
            await device.TapRow(Actions, 2);

            var host = app.Server.Client.Host;
            Assert.Equal("Current Domain: " + host, Assert.IsType<SettingsViewModel>(device.ViewModel).CurrentDomainTitle);
            await device.Tap("DataSource.SectionViewModels.0.Cells.0.ActionLink");
            Assert.Equal("The cache has been cleared.", device.Prompt.Message);
            await device.Answer("0");
            await device.Tap("ChangeEnvironmentCommand");
            await device.Answer("0");
            Assert.Equal(host, Stored(SettingsViewModel.DomainKey));
            await device.Tap("ChangeDomainCommand");
            await device.Answer("0");
            Assert.Empty(Stored(CoreConstants.CurrentLanguageKey));
            await device.Answer("0", app.Address);
            Assert.IsType<LandingScreenViewModel>(device.ViewModel);
            await device.Tap("SignInCommand");
            await app.SignIn(App.Mobile, App.Password);
            Assert.IsType<AccountViewModel>(device.ViewModel);
        }

        /// <summary>
        /// Job 13: an empty page says "Item(s) not found."; off-line, a screen shows the banner and
        /// signing out the no-internet alert; with the server stopped, a list shows the data-error alert.
        /// </summary>
        [Fact]
        public async Task EmptyOfflineAndServerErrors()
        {
            using var app = await App.Start();
            await app.Server.Data.Register(new UserDto { Mobile = "0987654321", Password = App.Password });
            await app.SignIn("0987654321", App.Password);
            var device = app.Device;
            await device.TapRow(Actions, 3);
            var cards = Assert.IsType<CardViewModel>(device.ViewModel);
            Assert.True(cards.NoSearchResultsFound);
            Assert.Equal(SiteMessageConstants.DefaultNoResultsMessage, cards.NotFoundInfoText);
            await device.Tap("CancelCommand");

            device.IsOnline = false;
            await device.TapRow(Actions, 1);
            Assert.Equal(ViewStates.Visible, device.Activity.FindViewById(Resource.Id.offlineContainer).Visibility);
            await device.Tap(Keyword.Account.Localized());
            await device.TapRow(Actions, 4);
            await device.Answer("0");
            Assert.Equal(SiteMessageConstants.DefaultMobileAppAlertNoInternet, device.Prompt.Title);
            await device.Answer("0");

            device.IsOnline = true;
            app.Server.Dispose();
            await device.Tap(Keyword.Home.Localized());
            await device.TapRow(Actions, 1);
            Assert.Equal(SiteMessageConstants.DefaultMobileAppAlertCommunicationError, device.Prompt.Message);
        }

        [Fact]
        public async Task AnEmptyOrUnreachableDomainIsRefusedAndTheHostKept()
        {
            var client = new IscClientService(new Storage()) { Host = "kept" };
            var configuration = new AppConfigurationService(null, client);
            foreach (var domain in new[] { null, "", "127.0.0.1:1" })
            {
                Assert.False(await configuration.ChangeDomain(domain));
            }

            Assert.Equal("kept", client.Host);
        }

        /// <summary>
        /// A language without texts is not taken: I18N shows English and the chosen one stays.
        /// </summary>
        [Fact]
        public async Task ALanguageWithoutTextsFallsBackToEnglish()
        {
            I18N.Current.SetFallbackLocale("en").Init(typeof(CoreApp).Assembly);
            var localization = new LocalizationService(null, null);
            Assert.True(await localization.ChangeLanguage(new Language { LanguageCode = "vi" }));
            Assert.False(await localization.ChangeLanguage(new Language { LanguageCode = "fr" }));
            Assert.Equal("en", I18N.Current.Locale);
            Assert.Equal("vi", localization.GetCurrentLanguage().LanguageCode);
        }
    }
}
