/*
 * Tests three parts of the API layer, each with its own objects and no shared state. The session
 * test wraps IClientService in a DispatchProxy whose Fail flag makes storing throw. It then checks
 * that a failed PostSession leaves the earlier session current and reports one exception. The
 * language test calls WebsiteService with null dependencies and checks the fixed list it returns,
 * and the converter test deserializes a page layout from a JSON string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Models.ContentManagement.Converters;
using PrilaVik.Mobile.API.Models.ContentManagement.Pages;
using PrilaVik.Mobile.API.Models.ContentManagement.Widgets;
using PrilaVik.Mobile.API.Services;
using PrilaVik.Mobile.API.Services.Interfaces;

namespace PrilaVik.Tests.Api
{
    public class ApiTests
    {
        /// <summary>
        /// An IClientService whose StoreSessionState throws while Fail is set; other members do
        /// nothing. Built as a proxy so it needs no change when the interface grows.
        /// </summary>
        public class FakeClient : DispatchProxy
        {
            public bool Fail;

            /// <summary>
            /// Value types get a fresh default (0, false), while void and reference-typed members,
            /// Task included, get null, so code that awaits a Task from this fake would throw.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // Matching by name only, so every overload called StoreSessionState throws while
                // Fail is set.
                if (targetMethod.Name == nameof(IClientService.StoreSessionState) && Fail)
                {
                    throw new InvalidOperationException("storage failed");
                }
                return targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
            }
        }

        [Fact]
        public async Task SessionServiceKeepsPreviousSessionWhenStoringThrows()
        {
            // The proxy's runtime type derives from FakeClient, which is what lets the later cast
            // reach Fail.
            var client = DispatchProxy.Create<IClientService, FakeClient>();
            var tracker = new PrilaVik.Tests.Server.Tracking();
            // The null arguments mean this test only passes while PostSession and CurrentSession
            // do not use those dependencies.
            var service = new SessionService(client, null, tracker, null);
            var first = new Session { BearerToken = "a" };

            Assert.Same(first, (await service.PostSession(first)).Model);

            ((FakeClient)(object)client).Fail = true;
            // With Fail set, the test expects PostSession to answer null, not the new session, and
            // to report exactly one exception to the tracker.
            Assert.Null(await service.PostSession(new Session { BearerToken = "b" }));
            Assert.Same(first, service.CurrentSession);
            Assert.Single(tracker.Exceptions);
        }

        [Fact]
        public async Task WebsiteServiceOffersEnglishAndVietnamese()
        {
            var service = new WebsiteService(null, null, new PrilaVik.Tests.Server.Tracking(), null);

            var languages = (await service.GetLanguages()).Languages;

            Assert.Equal(new[] { "en", "vi" }, languages.Select(l => l.LanguageCode));
            Assert.True(languages[0].IsDefault && languages[0].IsSelected);
            Assert.All(languages, l => Assert.True(l.IsLive));
            // A second call must give a different list instance, so changing one result cannot
            // alter the next.
            Assert.NotSame(languages, (await service.GetLanguages()).Languages);
        }

        [Fact]
        public void ConvertersReadPageLayout()
        {
            // The last widget has no type and the banner's type is lower-case "carousel", unlike
            // "Actions" on the menu.
            const string json = @"{ ""pageInformation"": { ""title"": ""Account"", ""type"": ""Account"" },
                ""widgets"": [
                    { ""id"": ""menu"", ""type"": ""Actions"", ""actions"": [
                        { ""title"": ""Vouchers"", ""icon"": ""card_icon.svg"", ""type"": ""Navigate"", ""target"": ""CardViewModel"" },
                        { ""title"": ""Sign out"", ""type"": ""SignOut"" } ] },
                    { ""id"": ""banner"", ""type"": ""carousel"" },
                    { ""id"": ""untyped"" } ] }";

            var page = JsonConvert.DeserializeObject<PageContentManagement>(json, new WidgetConverter(), new ActionConverter(), new PageTypeConverter(), new PageWidgetTypeConverter());

            Assert.Equal("Account", page.PageInformation.Title);
            Assert.Equal(PageType.Account, page.PageInformation.Type);
            // The untyped widget is expected to come back as a null entry, so the other widgets
            // keep their positions.
            Assert.Null(page.Widgets[2]);
            Assert.IsType<CarouselWidget>(page.Widgets[1]);
            var actions = Assert.IsType<ActionsWidget>(page.Widgets[0]);
            Assert.Equal("menu", actions.Id);
            Assert.Equal(PageWidgetType.Actions, actions.Type);
            Assert.Equal(ActionType.Navigate, actions.Actions[0].Type);
            Assert.Equal("CardViewModel", actions.Actions[0].Target);
            Assert.Equal("card_icon.svg", actions.Actions[0].Icon);
            Assert.Equal(ActionType.SignOut, actions.Actions[1].Type);
        }
    }
}
