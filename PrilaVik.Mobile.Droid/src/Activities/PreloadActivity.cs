/*
 * Shows the preload screen for PreloadViewModel. It also registers the app lifecycle service,
 * taken from the IoC container, as the application's activity lifecycle callback. NoHistory keeps
 * this activity off the back stack once the user leaves it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PrilaVik.Mobile.Core.ViewModels.Settings;
using PrilaVik.Mobile.Droid.Helpers;
using PrilaVik.Mobile.Droid.Services.Interfaces;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;

namespace PrilaVik.Mobile.Droid.Activities
{
    [Activity(Label = "PreloadActivity", Theme = "@style/AppTheme", MainLauncher = false, NoHistory = true, LaunchMode = LaunchMode.SingleTop)]
    public class PreloadActivity : BaseActivity<PreloadViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.PreLoadLayout);

            var appLifecycleService = Mvx.IoCProvider.Resolve<IAppLifecycleService>();
            // Unregistering first means a repeated OnCreate leaves a single registration. Without
            // it the same callbacks would be added again and receive each lifecycle event twice.
            Application.UnregisterActivityLifecycleCallbacks(appLifecycleService);
            Application.RegisterActivityLifecycleCallbacks(appLifecycleService);
        }
    }
}
