using Android.App;
using Android.Content.PM;
using MvvmCross.Platforms.Android.Views;
using PrilaVik.Mobile.Core;

namespace PrilaVik.Mobile.Droid.Activities
{
    /// <summary>
    /// The app's entry point: it runs Setup, then AppStart, which opens the first screen.
    /// </summary>
    [Activity(Label = "SplashScreenActivity", Theme = "@style/AppTheme", MainLauncher = true, NoHistory = true, LaunchMode = LaunchMode.SingleTop)]
    public class SplashScreenActivity : MvxSplashScreenActivity<Setup, CoreApp>
    {
    }
}
