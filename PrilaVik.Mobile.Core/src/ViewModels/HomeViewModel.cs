/*
 * Ties the home tab to its page content by naming ContentType.Home; all other behaviour comes from
 * BaseDynamicContentViewModel.
 */
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace PrilaVik.Mobile.Core.ViewModels
{
    /// <summary>
    /// Home tab page: its widgets and title come from the home page layout.
    /// </summary>
    public class HomeViewModel : BaseDynamicContentViewModel
    {
        /// <summary>
        /// Overrides the base's nullable content type with a fixed, non-null value.
        /// </summary>
        protected override ContentType? PageContentType { get; } = ContentType.Home;

        /// <summary>
        /// Takes the thirteen services only to pass them to the base constructor in the same order.
        /// A new base dependency must be added to both parameter lists.
        /// </summary>
        public HomeViewModel(IWebsiteService websiteService, IAppConfigurationService appConfigurationService, ITrackingService trackingService, IClientService clientService, IDeviceService deviceService, INetworkService networkService, IPlatformService platformService, IMvxNavigationService navigationService, ILocalStorageService localStorageService, IContentConfigurationService contentConfigurationService, ILocatorService locatorService, IAuthenticationService authenticationService, IMvxMessenger messenger)
            : base(websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, localStorageService, contentConfigurationService, locatorService, authenticationService, messenger)
        {
        }
    }
}
