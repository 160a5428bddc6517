/*
 * End-to-end tests of the signed-in screens. Each test starts the app on a fresh device against a
 * fresh test server, signs in as the sample customer, then taps, scrolls and answers prompts
 * through the device. It checks the view-models, the views drawn and the server's data. Two
 * helpers walk the view tree from the window's decor view, and the Home and Account pages share
 * one actions list whose rows are tapped by index. The last test checks the date range helpers
 * without a device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Device;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.Core.Helpers;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Core.ViewModels.Settings;
using PrilaVik.Mobile.Droid;
using static PrilaVik.Mobile.Core.Services.Constants.LocalizationConstants;

namespace PrilaVik.Tests.Jobs
{
    /// <summary>
    /// Being in the Device collection keeps this class from running in parallel with the other
    /// device tests.
    /// </summary>
    [Collection("Device")]
    public class DataScreensTests
    {
        /// <summary>
        /// Binding path of the actions list in the first data source section; the Home and Account
        /// tabs both use it, and rows are opened by their index.
        /// </summary>
        private const string Actions = "DataSource.0.ActionsSectionList";

        /// <summary>
        /// Walks the tree depth first, yielding each group before its children, so later filters
        /// see views in drawing-tree order.
        /// </summary>
        private static IEnumerable<View> Views(View view) => view is ViewGroup group
            ? Enumerable.Range(0, group.ChildCount).SelectMany(index => Views(group.GetChildAt(index))).Prepend(view)
            : new[] { view };

        /// <summary>
        /// The barcode and QR code drawn on the screen.
        /// </summary>
        private static string[] Codes(Device device) => Views(device.Activity.Window.DecorView).OfType<ImageView>()
            .Where(image => image.ImageBitmap != null).Select(image => $"{image.ImageBitmap.Width}x{image.ImageBitmap.Height}").ToArray();

        /// <summary>
        /// Job 6: every action of the Home and Account pages opens its screen; the Account page
        /// greets the customer, its footer links open, and once signed out it asks to sign in.
        /// </summary>
        [Fact]
        public async Task HomeAndAccountPagesOpenTheirScreens()
        {
            using var app = await App.Start(true);
            var device = app.Device;
            // The first six screens are Home rows 0 to 5 and the last four are Account rows 0 to
            // 3, so the order here must match both lists.
            var screens = new[] { typeof(CategoryViewModel), typeof(ShowroomViewModel), typeof(PromotionViewModel), typeof(CardViewModel), typeof(ProductViewModel), typeof(OrderViewModel),
                typeof(CustomerViewModel), typeof(CustomerInformationViewModel), typeof(SettingsViewModel), typeof(LanguagesViewModel) };
            for (var index = 0; index < screens.Length; index++)
            {
                // Index 6 switches to the Account tab and, through index % 6, taps its row 0,
                // which must open CustomerViewModel.
                await device.Tap((index < 6 ? Keyword.Home : Keyword.Account).Localized());
                await device.TapRow(Actions, index % 6);
                Assert.IsType(screens[index], device.ViewModel);
                // Cancel returns to the tab, so the next pass starts from a tab again.
                await device.Tap("CancelCommand");
            }

            await device.Tap(Keyword.Account.Localized());
            var account = Assert.IsType<AccountViewModel>(device.ViewModel);
            var header = account.HeaderViewModel;
            // The header shows the customer's name, mobile and tier, as held by the test server.
            Assert.Equal(new[] { "Linh Tran", App.Mobile, "Gold" }, new[] { header.AccountTitle, header.GreetingText, header.SubtitleText });
            await device.Tap("FooterViewModel.TermsOfUseCommand");
            // The link is not followed; the device records every URL the app asks to open.
            Assert.Equal("https://prilavik.example/terms", DeviceScreen.OpenedUrls.Last());
            await device.Tap("OverflowMenuCommand");
            // The overflow menu is answered by the localized label, and that choice opens the
            // server address the user entered.
            await device.Answer(Keyword.ViewOnWebsite.Localized());
            Assert.Equal(app.Address, DeviceScreen.OpenedUrls.Last());

            // Account row 4 signs out, and the answer "0" confirms the prompt.
            await device.TapRow(Actions, 4);
            await device.Answer("0");
            await device.Back();
            // After signing out the same Account view-model stays, and it now shows the
            // not-signed-in text.
            Assert.Same(account, device.ViewModel);
            Assert.False(header.IsAuthenticated);
            Assert.NotEmpty(header.NotSignedInfoText);
        }

        /// <summary>
        /// Job 7: categories, the services of one over two pages (and no third), and a service's
        /// HTML description.
        /// </summary>
        [Fact]
        public async Task ServiceCatalogue()
        {
            using var app = await App.Start(true);
            var device = app.Device;
            await device.TapRow(Actions, 0);
            // Checks the name of the first category before opening its services.
            Assert.Equal("Hair care", Assert.IsType<CategoryViewModel>(device.ViewModel).ModelList[0].NameDisplay);
            await device.TapRow("ModelList", 0);
            var services = Assert.IsType<ServiceViewModel>(device.ViewModel);
            // The first page holds 16 services. The first scroll loads page 2, bringing the list
            // to the hit count of 18, and the second scroll must not ask for a third page.
            Assert.Equal(16, services.ModelList.Count);
            await device.Scroll("ModelList");
            await device.Scroll("ModelList");
            Assert.Equal(new[] { 2, 18, 18 }, new[] { services.CurrentPage, services.HitCount, services.ModelList.Count });

            // Row 17 is the last row, which came from the second page.
            await device.TapRow("ModelList", 17);
            var details = Assert.IsType<ServiceDetailsViewModel>(device.ViewModel);
            Assert.Equal(services.ModelList[17].Service.Code, details.Title);
            // Only one WebView is expected, and its Data holds the service's HTML description as
            // given.
            Assert.Equal(details.Service.WebDescription, Views(device.Activity.Window.DecorView).OfType<WebView>().Single().Data);
        }

        /// <summary>
        /// Job 8: showrooms; type-1 promotions counted in the header, kept when the next page has
        /// none with content; a promotion's details.
        /// </summary>
        [Fact]
        public async Task ShowroomsAndPromotions()
        {
            using var app = await App.Start(true);
            var device = app.Device;
            await device.TapRow(Actions, 1);
            // The test server has four showrooms.
            Assert.Equal(4, Assert.IsType<ShowroomViewModel>(device.ViewModel).ModelList.Count);
            await device.Tap("CancelCommand");
            await device.TapRow(Actions, 2);
            var promotions = Assert.IsType<PromotionViewModel>(device.ViewModel);
            // The scroll loads the next page, but the count stays at 16, all of type 1, because
            // that page adds nothing with content.
            await device.Scroll("ModelList");
            Assert.Equal(16, promotions.ModelList.Count);
            Assert.All(promotions.ModelList, row => Assert.Equal(1, row.Promotion.Type));
            // The hint shows the count and the upper-cased localized "new messages"; Trim drops
            // the padding around it.
            Assert.Equal($"{promotions.ModelList.Count} {Keyword.NewMessages.Localized().ToUpper()}", promotions.NavigationHeaderViewModel.SearchHint.Trim());

            await device.TapRow("ModelList", 1);
            Assert.Equal(promotions.ModelList[1].Promotion.Title, Assert.IsType<PromotionDetailsViewModel>(device.ViewModel).Title);
        }

        /// <summary>
        /// Job 9: the customer's vouchers totalled over every page loaded, and a voucher's barcode
        /// and QR code.
        /// </summary>
        [Fact]
        public async Task VouchersWithTotalAndCodes()
        {
            using var app = await App.Start(true);
            var device = app.Device;
            await device.TapRow(Actions, 3);
            var cards = Assert.IsType<CardViewModel>(device.ViewModel);
            await device.Scroll("ModelList");
            Assert.Equal(18, cards.ModelList.Count);
            // After one scroll all 18 vouchers are loaded, and the header hint ends with their
            // total price using group separators.
            Assert.EndsWith($" {cards.ModelList.Sum(card => card.Price):#,###}", cards.NavigationHeaderViewModel.SearchHint);

            await device.TapRow("ModelList", 0);
            Assert.Equal("VC00001", Assert.IsType<CardDetailsViewModel>(device.ViewModel).Title);
            // Codes lists bitmap sizes in tree order: the barcode at 400x120, then the QR code at
            // 400x400.
            Assert.Equal(new[] { "400x120", "400x400" }, Codes(device));
        }

        /// <summary>
        /// Job 10: remaining products; orders in the date range picked from the menu, reloaded on
        /// each pick, and "not found" for a range with none.
        /// </summary>
        [Fact]
        public async Task ProductsAndOrdersInTheChosenRange()
        {
            using var app = await App.Start(true);
            var device = app.Device;
            await device.TapRow(Actions, 4);
            // Quantities are checked in list order as held by the test server.
            Assert.Equal(new[] { "2", "1", "7", "3" }, Assert.IsType<ProductViewModel>(device.ViewModel).ModelList.Select(product => product.QuantityDisplay));
            await device.Tap("CancelCommand");
            await device.Tap(Keyword.Home.Localized());
            await device.TapRow(Actions, 5);
            var orders = Assert.IsType<OrderViewModel>(device.ViewModel);
            await device.Scroll("ModelList");
            // Only the day part is kept, so the range bounds below compare by day.
            var all = orders.ModelList.Select(order => order.Order.CreatedDate.Date).ToList();
            // After one scroll the list holds all 20 orders, so the expected counts per range can
            // be taken from it.
            Assert.Equal(20, all.Count);

            var types = await app.Server.Data.GetDateTypes();
            foreach (var type in new[] { "lm", "t" })
            {
                await device.Tap("OverflowMenuCommand");
                // The menu is answered by the index of the type in the server's date types, so the
                // menu must list them in the same order.
                await device.Answer(types.FindIndex(dateType => dateType.Id == type).ToString());
                var from = DateTimeHelper.GetFromDate(type, DateTime.Today);
                var to = DateTimeHelper.GetToDate(type, DateTime.Today);
                // The count expected for each range is the number of orders whose date lies within
                // its bounds, both ends included.
                Assert.Equal(all.Count(date => date >= from && date <= to), orders.ModelList.Count);
            }

            // No order is dated today, and scrolling the empty list is harmless.
            Assert.True(orders.NoSearchResultsFound);
            // lv_tabs is scrolled on the main thread; the lambda returns 0 only because
            // OnMainThread takes a function.
            var list = (AbsListView)device.Activity.FindViewById(Resource.Id.lv_tabs);
            DeviceScreen.OnMainThread(() =>
            {
                list.SmoothScrollToPosition(0);
                return 0;
            });
            await device.WaitUntilIdle();
            // A crash would leave an E/AndroidRuntime line in the logcat.
            Assert.DoesNotContain(DeviceScreen.Logcat, line => line.StartsWith("E/AndroidRuntime"));
        }

        /// <summary>
        /// Job 11: the Customer tab's barcode and points; the profile's status, points and coins,
        /// and its edits, a new mobile among them, saved after a code sent to that mobile.
        /// </summary>
        [Fact]
        public async Task CustomerCardAndProfile()
        {
            using var app = await App.Start(true);
            var device = app.Device;
            await device.Tap(Keyword.Customer.Localized());
            // Points carry their localized label and a grouped number with at least one digit.
            Assert.Equal($"{Keyword.Points.Localized()}: {1250000:#,##0}", Assert.IsType<CustomerInformationViewModel>(device.ViewModel).BottomTitle);
            Assert.Equal(new[] { "400x120", "400x400" }, Codes(device));

            await device.Tap(Keyword.Account.Localized());
            await device.TapRow(Actions, 0);
            // Cells of the second section, skipping its first one; from the fifth of those on come
            // the status, points and coins.
            var cells = Assert.IsType<CustomerViewModel>(device.ViewModel).Sections.SectionViewModels[1].Cells.Skip(1).Cast<BaseTextValidatableCellViewModel>();
            Assert.Equal(new[] { "Gold", $"{1250000:#,###}", "320" }, cells.Skip(4).Select(cell => cell.Value));
            // Cells 1 to 3 of the second section hold the mobile, the name and the address.
            await device.Type("Sections.SectionViewModels.1.Cells.1.Value", "0987654321");
            await device.Type("Sections.SectionViewModels.1.Cells.2.Value", "Linh Tran Thi");
            await device.Type("Sections.SectionViewModels.1.Cells.3.Value", "34 River Road");
            // Because the mobile changed, saving asks for a code sent to the new number, typed
            // into cell 1 of the first section.
            await device.Tap("Sections.FooterViewModel.SaveCommand");
            await device.Type("Sections.SectionViewModels.0.Cells.1.Value", app.Server.CodeSentTo("0987654321"));
            await device.Tap("DoneCommand");

            Assert.Equal(Keyword.Success.Localized(), DeviceScreen.Toasts.Last());
            // Looking the customer up on the server by the new mobile proves that the edits and
            // the number were saved together.
            var customer = await app.Server.Data.GetCustomer(new CustomerByMobileQueryParameters { Account = "0987654321" });
            Assert.Equal(new[] { "Linh Tran Thi", "34 River Road" }, new[] { customer.CusName, customer.Address });
        }

        /// <summary>
        /// Weeks run from Monday to Sunday and months to their last day, whether asked for by key
        /// or by code.
        /// </summary>
        [Fact]
        public void WeeksAndMonthsEndOnTheirLastDay()
        {
            // For a day in a 30-day month, lastOfMonth is day 30: the first of the month, plus one
            // month, minus one day.
            var monday = DateTimeHelper.StartOfWeek(DateTime.Today, DayOfWeek.Monday);
            var lastOfMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddDays(-1);
            // "lw" starts on the Monday seven days before this week's Monday.
            Assert.Equal(monday.AddDays(-7), DateTimeHelper.GetFromDate("lw"));
            // "lw" ends on the Sunday before this Monday, "tw" on this week's Sunday, and "tm" on
            // the month's last day.
            Assert.Equal(new DateTime?[] { monday.AddDays(-1), monday.AddDays(6), lastOfMonth }, new[] { "lw", "tw", "tm" }.Select(type => DateTimeHelper.GetToDate(type)));
            // Codes 5, 4 and 7 must give the same ends as "lw", "tw" and "tm", in that order.
            Assert.Equal(new[] { monday.AddDays(-1), monday.AddDays(6), lastOfMonth }, new[] { 5, 4, 7 }.Select(type => DateTimeHelper.GetToDate(type)));
        }
    }
}
