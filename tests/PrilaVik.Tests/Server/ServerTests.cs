/*
 * Runs the app's data and authentication services against a separate server process, checking
 * paging, filtering, sign-in, registration, verification codes and token expiry. One TestServer
 * from the class fixture serves most tests, so anything it remembers, such as who is signed in or
 * who has registered, carries from one test to the next. Each test that needs a session signs in
 * itself rather than relying on test order. The timing tests start their own server with shortened
 * lifetime settings and dispose it when they finish.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Data.Entities;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Models.Parameters;
using PrilaVik.Mobile.API.Services.Messages;

namespace PrilaVik.Tests.Server
{
    /// <summary>
    /// The app's services against the server stand-in, on the customers and data of its data.json.
    /// </summary>
    public class ServerTests : IClassFixture<ServerTests.Fixture>
    {
        /// <summary>
        /// xUnit makes one instance for the whole class and disposes it after the last test, which
        /// stops the shared server.
        /// </summary>
        public class Fixture : IDisposable
        {
            public TestServer Server { get; } = new TestServer();

            public void Dispose() => Server.Dispose();
        }

        /// <summary>
        /// These customer ids must match customers in the server's data, since results are compared
        /// against their CusId.
        /// </summary>
        private static readonly Guid Linh = Guid.Parse("0b6e6f9a-1c2d-4e5f-8a9b-000000000001");
        private static readonly Guid Minh = Guid.Parse("0b6e6f9a-1c2d-4e5f-8a9b-000000000002");
        private readonly TestServer server;

        public ServerTests(Fixture fixture)
        {
            server = fixture.Server;
        }

        [Fact]
        public async Task ServicesArePagedWithinTheirCategory()
        {
            // The category holds 18 services, so 16 per page gives 2 pages: page 1 holds 16 and
            // page 2 holds the remaining 2.
            var first = await server.Data.GetServiceCollection(new ServiceQueryParameters { Page = 1, PageSize = 16, Type = 1 });
            var second = await server.Data.GetServiceCollection(new ServiceQueryParameters { Page = 2, PageSize = 16, Type = 1 });
            // With no Type given, every category is counted, so the total exceeds the 18 of one
            // category.
            var all = await server.Data.GetServiceCollection(new ServiceQueryParameters { Page = 1, PageSize = 100 });

            Assert.Equal(16, first.Items.Count);
            Assert.Equal(new[] { 18, 2 }, new[] { first.Pagination.TotalItemCount, first.Pagination.NumberOfPages });
            Assert.Equal(2, second.Items.Count);
            // No code appears on both pages, so the pages do not overlap.
            Assert.Empty(first.Items.Select(s => s.Code).Intersect(second.Items.Select(s => s.Code)));
            Assert.True(all.Pagination.TotalItemCount > 18);
        }

        [Fact]
        public async Task PromotionsAreFilteredByType()
        {
            var result = await server.Data.GetPromotionCollection(new PromotionQueryParameters { Page = 1, PageSize = 16, Type = 2 });

            Assert.Equal(2, result.Items.Count);
            Assert.All(result.Items, p => Assert.Equal(2, p.Type));
        }

        [Fact]
        public async Task VouchersAreTheSignedInCustomersOnly()
        {
            // Listing cards needs a session, so the test signs in first and ignores the returned
            // session.
            await server.Authentication.LoginAsync("0901234567", "secret1");

            var own = await server.Data.GetCardCollection(new CardQueryParameters { Page = 2, PageSize = 16, CusId = Linh });
            // Signed in as one customer, asking for another customer's cards gives null rather
            // than an empty list.
            var others = await server.Data.GetCardCollection(new CardQueryParameters { Page = 1, PageSize = 16, CusId = Minh });

            Assert.Equal(18, own.Pagination.TotalItemCount);
            Assert.Equal(2, own.Items.Count);
            Assert.Null(others);
        }

        [Fact]
        public async Task OrdersAreFilteredByDateRange()
        {
            await server.Authentication.LoginAsync("0901234567", "secret1");

            // TuNgay and DenNgay bound the range, and only three orders fall inside it, in this
            // order.
            var result = await server.Data.GetOrderCollection(new OrderQueryParameters
            {
                Page = 1,
                PageSize = 16,
                CusId = Linh,
                TuNgay = new DateTime(2026, 11, 1),
                DenNgay = new DateTime(2026, 12, 1)
            });

            Assert.Equal(new[] { "HD00002", "HD00003", "HD00004" }, result.Items.Select(o => o.Code));
        }

        [Fact]
        public async Task SignInWithRightAndWrongPassword()
        {
            // A wrong password yields null rather than throwing.
            var wrong = await server.Authentication.LoginAsync("0912345678", "wrong");
            var right = await server.Authentication.LoginAsync("0912345678", "secret2");

            Assert.Null(wrong);
            Assert.Equal(Minh, right.CusId);
            Assert.False(string.IsNullOrEmpty(right.BearerToken));
            Assert.True(await server.Authentication.IsAuthenticatedAsync());
        }

        [Fact]
        public async Task RegisteredUserCanSignIn()
        {
            // The number comes from the clock so repeated runs against the shared server register
            // a new customer, because a second registration of the same number fails.
            var mobile = "09" + DateTime.Now.Ticks % 100000000;
            var user = new UserDto { CusName = "Test User", Mobile = mobile, Email = $"M{mobile}@prilavik.example", Password = "pass123", Address = " " };

            var registered = await server.Data.Register(user);
            // Registering the same user again returns null.
            var again = await server.Data.Register(user);
            var session = await server.Authentication.LoginAsync(mobile, "pass123");

            Assert.NotEqual(Guid.Empty, registered.CusId);
            Assert.Null(again);
            Assert.Equal(registered.CusId, session.CusId);
            Assert.Equal("Test User", (await server.Data.GetCustomer(new CustomerByMobileQueryParameters { Account = mobile })).CusName);
        }

        [Fact]
        public async Task CodeIsMadeCheckedAndExpires()
        {
            // Codes expire two seconds after they are made.
            using var shortLived = new TestServer("--CodeLifetime", "00:00:02");
            var keyId = await shortLived.Data.GetVerifyCode("0900000001", (int)SMSType.Register);
            var code = shortLived.CodeSentTo("0900000001");

            // An empty number gets no key, only Guid.Empty.
            Assert.Equal(Guid.Empty, await shortLived.Data.GetVerifyCode("", 1));
            // The wrong code is chosen so it can never equal the real one.
            Assert.False((await Check(shortLived, keyId, code == "000000" ? "111111" : "000000")).IsValid);
            Assert.True((await Check(shortLived, keyId, code)).IsValid);
            // At 2.5 seconds the two-second lifetime has passed, so the same code is refused.
            await Task.Delay(2500);
            Assert.False((await Check(shortLived, keyId, code)).IsValid);
        }

        [Fact]
        public async Task ExpiredRefreshTokenSignsTheUserOut()
        {
            // The bearer token lasts one second and the refresh token three.
            using var shortLived = new TestServer("--BearerTokenLifetime", "00:00:01", "--RefreshTokenLifetime", "00:00:03");
            UserSignedOutMessage message = null;
            // The messenger can drop a subscription whose token is no longer held, so the token is
            // kept in a using until the test ends.
            using var subscription = shortLived.Messenger.Subscribe<UserSignedOutMessage>(m => message = m);
            var parameters = new CardQueryParameters { Page = 1, PageSize = 16, CusId = Linh };
            await shortLived.Authentication.LoginAsync("0901234567", "secret1");

            // At 1.5 seconds the bearer token has expired but the refresh token has not, and the
            // request still returns data without a sign-out message.
            await Task.Delay(1500);
            Assert.NotNull(await shortLived.Data.GetCardCollection(parameters));
            Assert.Null(message);

            // At 3.5 seconds in total, the refresh token has also expired, so the request returns
            // null, a sign-out message reports the expired refresh token, and the session is gone.
            await Task.Delay(2000);
            Assert.Null(await shortLived.Data.GetCardCollection(parameters));
            Assert.True(message.IsRefreshTokenExpired);
            Assert.False(await shortLived.Authentication.IsAuthenticatedAsync());
        }

        private static Task<CheckValidRandomCodeResult> Check(TestServer target, Guid keyId, string code)
        {
            return target.Data.GetCheckValidRandomCode(new CheckValidRandomCodeQueryParameters { KeyID = keyId, Code = code });
        }
    }
}
