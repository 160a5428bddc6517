/*
 * Starts MvvmCross with CoreApp as the shared app and binds each platform interface that the
 * shared code resolves to its Android class.
 */
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Core;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Droid.Services;
using PrilaVik.Mobile.Droid.Services.Interfaces;

namespace PrilaVik.Mobile.Droid
{
    /// <summary>
    /// Sets up MvvmCross for the Android app.
    /// </summary>
    public class Setup : MvxAndroidSetup<CoreApp>
    {
        /// <summary>
        /// Registers the platform services before CoreApp, whose services and view models use them.
        /// </summary>
        protected override void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
            // Keeps MvvmCross's own first-chance setup ahead of the app's registrations.
            base.InitializeFirstChance(iocProvider);

            // Each class is built on its first Resolve, and that one instance serves every later
            // call. So the order of these lines doesn't matter, and services such as
            // KeyboardService keep their state app-wide.
            iocProvider.LazyConstructAndRegisterSingleton<IPlatformService, PlatformService>();
            iocProvider.LazyConstructAndRegisterSingleton<IDeviceService, DeviceService>();
            iocProvider.LazyConstructAndRegisterSingleton<IKeyboardService, KeyboardService>();
            iocProvider.LazyConstructAndRegisterSingleton<INetworkService, NetworkService>();
            iocProvider.LazyConstructAndRegisterSingleton<ILocalStorageService, LocalStorageService>();
            iocProvider.LazyConstructAndRegisterSingleton<ISecureStorageService, SecureStorageService>();
            iocProvider.LazyConstructAndRegisterSingleton<ITrackingService, TrackingService>();
            iocProvider.LazyConstructAndRegisterSingleton<IAppLifecycleService, AppLifecycleService>();
        }
    }
}
