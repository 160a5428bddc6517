/*
 * Adds nothing to LanguagesViewModel. Being a type of its own lets a separate view,
 * LanguagesDialogActivity, be tied to it while the list logic stays in the base.
 */
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Interfaces;
using MvvmCross.Navigation;

namespace PrilaVik.Mobile.Core.ViewModels.Settings
{
    /// <summary>
    /// The dialog form of the languages list, opened from the sign-in screen.
    /// </summary>
    public class LanguagesDialogViewModel : LanguagesViewModel
    {
        /// <summary>
        /// Takes the same ten services as the base and hands them on in the same order, so any
        /// change to the base constructor's parameters has to be repeated here.
        /// </summary>
        public LanguagesDialogViewModel(IWebsiteService websiteService,
                                        IAppConfigurationService appConfigurationService,
                                        ITrackingService trackingService,
                                        IClientService clientService,
                                        IDeviceService deviceService,
                                        INetworkService networkService,
                                        IPlatformService platformService,
                                        IMvxNavigationService navigationService,
                                        ILocalStorageService localStorageService,
                                        ILocalizationService localizationService)
            : base(websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, localStorageService, localizationService)
        {
        }
    }
}
