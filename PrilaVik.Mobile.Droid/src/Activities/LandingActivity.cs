/*
 * Shows the landing screen for LandingScreenViewModel. After the base activity's creation step it
 * only inflates the LandingActivity layout. SingleTop reuses an instance already on top of the
 * task instead of creating another.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Droid.Helpers;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;

namespace PrilaVik.Mobile.Droid.Activities
{ 
    [MvxActivityPresentationAttribute]
    [Activity(Label = "LandingActivity", Theme = "@style/AppTheme", MainLauncher = false, NoHistory = false, LaunchMode = LaunchMode.SingleTop)]
    public class LandingActivity : BaseActivity<LandingScreenViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.LandingActivity);
        }
    }
}
