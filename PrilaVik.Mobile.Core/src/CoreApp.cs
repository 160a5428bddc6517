/*
 * Sets up the shared core at startup. It names the Akavache blob cache, registers the core
 * services in the MvvmCross container and registers AppStart as the custom app start. Most
 * services are registered lazily, so each is built once on first resolve, and its dependencies
 * only need to be registered by then. CacheService differs because it is constructed immediately,
 * so anything its constructor resolves must already be registered above it. A Profiler start and
 * stop with the same label time the whole method.
 */
using Akavache;
using PrilaVik.Mobile.API.Services;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Utils;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using Splat;

namespace PrilaVik.Mobile.Core
{
    public class CoreApp : MvxApplication
    {
        public override void Initialize()
        {
            Profiler.Start($"{nameof(Core)} > {nameof(CoreApp)} > {nameof(Initialize)}");

            // Akavache uses this name for its storage location. It is set first, before anything
            // that may touch the cache is built.
            BlobCache.ApplicationName = "Mobile";

            // Services
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<MvvmCross.Plugin.Messenger.IMvxMessenger, MvvmCross.Plugin.Messenger.MvxMessengerHub>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IClientService, IscClientService>();

			//Caching
			Mvx.IoCProvider.RegisterType<IFilesystemProvider>(() => Splat.Locator.Current.GetService<IFilesystemProvider>());
			Mvx.IoCProvider.ConstructAndRegisterSingleton<ICacheService, CacheService>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISessionService, SessionService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAccountService, AccountService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAuthenticationService, AuthenticationService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IWebsiteService, WebsiteService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAppConfigurationService, AppConfigurationService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILocatorService, LocatorService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IContentConfigurationService, ContentConfigurationService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAccessTokenService, AccessTokenService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<INavigationState, Helpers.NavigationState>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILocalizationService, LocalizationService>();
           
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IBrilanixService, BrilanixService>();

            RegisterCustomAppStart<AppStart>();

            Profiler.Stop($"{nameof(Core)} > {nameof(CoreApp)} > {nameof(Initialize)}");
        }
    }
}
