/*
 * Checks that ActionsWidgetViewModel turns a widget's actions into commands that navigate or sign
 * out. The test builds a container of its own with a stack presenter, a navigation service over
 * it, and a default-returning fake for each service. It sets the sign-out delegate and the widget
 * before Initialize, which must build the sections. The asserts expect an action whose target
 * names no view model to be left out, so three actions give two sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Presenters;
using PrilaVik.Mobile.API.Models.ContentManagement.Widgets;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Settings;
using PrilaVik.Mobile.Core.ViewModels.Widgets;

namespace PrilaVik.Tests.Core
{
    public class ActionsWidgetViewModelTests
    {
        /// <summary>
        /// Any interface whose members return defaults (so IsOnline is false).
        /// </summary>
        public class Fake : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args)
                => targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
        }

        private class SignOutable : ActionsWidgetViewModel.ISignOutable
        {
            /// <summary>
            /// Counts SignOut calls, so the test can check that the sign-out action calls it once.
            /// </summary>
            public int Calls;

            public Task SignOut()
            {
                Calls++;
                return Task.CompletedTask;
            }
        }

        [Fact]
        public async Task EachActionOpensItsScreenOrSignsOut()
        {
            // A container of its own, so the shared Mvx.IoCProvider is left alone.
            var ioc = new MvxIoCProvider();
            var presenter = new MvxStackViewPresenter();
            // Navigation gets this presenter, so the test can read what was shown from
            // presenter.ViewModels.
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(presenter, ioc));
            ioc.RegisterSingleton(DispatchProxy.Create<IWebsiteService, Fake>());
            ioc.RegisterSingleton(DispatchProxy.Create<IAppConfigurationService, Fake>());
            ioc.RegisterSingleton(DispatchProxy.Create<ITrackingService, Fake>());
            ioc.RegisterSingleton(DispatchProxy.Create<IClientService, Fake>());
            ioc.RegisterSingleton(DispatchProxy.Create<IDeviceService, Fake>());
            ioc.RegisterSingleton(DispatchProxy.Create<INetworkService, Fake>());
            ioc.RegisterSingleton(DispatchProxy.Create<IPlatformService, Fake>());
            ioc.RegisterSingleton(DispatchProxy.Create<ILocalStorageService, Fake>());
            ioc.RegisterSingleton(DispatchProxy.Create<ILocalizationService, Fake>());
            var signOutable = new SignOutable();
            // IoCConstruct fills the constructor from this container, so each service it asks for
            // must be registered above.
            var widget = ioc.IoCConstruct<ActionsWidgetViewModel>();
            widget.SignOutDelegate = signOutable;
            widget.Widget = new ActionsWidget
            {
                Actions = new List<WidgetAction>
                {
                    new WidgetAction { Title = "Languages", Type = ActionType.Navigate, Target = "LanguagesViewModel" },
                    new WidgetAction { Title = "Nowhere", Type = ActionType.Navigate, Target = "NoSuchViewModel" },
                    new WidgetAction { Title = "Sign Out", Type = ActionType.SignOut }
                }
            };

            await widget.Initialize();
            Assert.Equal(2, widget.ActionsSectionList.Count);

            // Casting to MvxAsyncCommand lets the test await the navigation before checking that
            // exactly one view model, a LanguagesViewModel, is on the stack.
            await ((MvxAsyncCommand)widget.ActionsSectionList[0].ActionLink).ExecuteAsync();
            Assert.IsType<LanguagesViewModel>(presenter.ViewModels.Single());

            // The second section is the sign-out action, because the Nowhere action is expected to
            // be dropped.
            await ((MvxAsyncCommand)widget.ActionsSectionList[1].ActionLink).ExecuteAsync();
            Assert.Equal(1, signOutable.Calls);
        }
    }
}
