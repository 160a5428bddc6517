/*
 * Handles app startup. The constructor adds headers to the image loader's HTTP client and sets up
 * localization in the stored language. NavigateToFirstViewModel then opens the launch screen when
 * no domain is configured. Otherwise it points the client service at the configured domains and
 * opens the main screen on its Home tab.
 */
using MvvmCross.ViewModels;
using System;
using MvvmCross;
using MvvmCross.Views;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.API.Services;
using System.Threading.Tasks;
using System.Reflection;
using Splat;
using FFImageLoading;
using Akavache;
using Newtonsoft.Json;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using MvvmCross.Navigation;
using PrilaVik.Mobile.Core.Services.Interfaces;

namespace PrilaVik.Mobile.Core
{
    public class AppStart : MvxAppStart
    {
        private readonly ISecureStorageService secureStorageService;
        private readonly IClientService clientService;
        private readonly IAppConfigurationService appConfigurationService;
        private readonly IMvxNavigationService navigationService;

        private readonly ILocalStorageService localStorageService;

        public AppStart(IMvxApplication application, IMvxNavigationService mvxNavigationService, IAppConfigurationService appConfigurationService, ISecureStorageService secureStorageService, IClientService clientService, ILocalStorageService localStorageService)  
            : base(application, mvxNavigationService)
        {
            this.secureStorageService = secureStorageService;
            this.clientService = clientService;
            this.appConfigurationService = appConfigurationService;
            this.navigationService = mvxNavigationService;
            this.localStorageService = localStorageService;

            // The headers are added to the image loader's HttpClient and the config is passed back
            // to Initialize; when Config is null, image setup is skipped.
            var configuration = ImageService.Instance.Config;
            if (configuration != null)
            {
                configuration.HttpClient.DefaultRequestHeaders.Add("User-Agent", "htsoftmobileapp");
                configuration.HttpClient.DefaultRequestHeaders.Add("Accept", "*/*");

                ImageService.Instance.Initialize(configuration);
            }

            // Falls back to "vi" when no language is stored or the stored value is empty.
            var storedLanguage = this.localStorageService.Load(CoreConstants.CurrentLanguageKey);
            if (string.IsNullOrEmpty(storedLanguage))
            {
                storedLanguage = "vi";
            }

            var assembly = this.GetType().GetTypeInfo().Assembly;
            // Log messages are discarded, a missing key renders as a single space, "en" is the
            // fallback locale, and Init reads the locale resources from this assembly.
            I18NPortable.I18N.Current
                            .SetLogger(text =>
                            {
                            })
                            .SetNotFoundSymbol(" ")
                            .SetFallbackLocale("en")
                            .Init(assembly);

            // This is set after Init so the stored code is applied to the loaded locales.
            I18NPortable.I18N.Current.Locale = storedLanguage;
        }

        protected override async Task NavigateToFirstViewModel(object hint = null)
        {
            Utils.Profiler.Start("Core > AppStart > NavigateToFirstViewModel");

            var host = this.appConfigurationService.Domain;

            // With no domain configured, secure storage is wiped before the launch screen is
            // shown.
            if (string.IsNullOrEmpty(host))
            {
                this.secureStorageService.ClearAll();
                await navigationService.Navigate(typeof(LaunchViewModel));
            }
            else
            {
                // All three domain values are copied onto the client service before navigation to
                // the main screen begins.
                this.clientService.Host = host;
                this.clientService.AuthenticationDomain = this.appConfigurationService.AuthenticationDomain;
                this.clientService.VerifyServiceDomain = this.appConfigurationService.VerifyServiceDomain;

                var parameter = new MainViewModelParameter
                {
                    SelectedTab = TabIndex.Home
                };
                await navigationService.Navigate<MainViewModelParameter>(typeof(MainViewModel), parameter);
            }
            // Stop runs after the awaited navigation, so the profiled span includes it.
            Utils.Profiler.Stop("Core > AppStart > NavigateToFirstViewModel");
        }
    }
}
