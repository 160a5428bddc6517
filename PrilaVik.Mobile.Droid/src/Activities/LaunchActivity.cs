/*
 * Displays the launch screen backed by LaunchViewModel. OnCreate runs the base activity setup and
 * then inflates LaunchLayout, with no bindings or handlers added here. The presentation attribute
 * lets MvvmCross show it as a whole activity, and SingleTop avoids stacking a second copy when one
 * is already on top.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views.Animations;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Svg.Droid;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Droid.Helpers;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;

namespace PrilaVik.Mobile.Droid.Activities
{
    [MvxActivityPresentationAttribute]
    [Activity (Label = "LaunchActivity", Theme = "@style/AppTheme", MainLauncher = false, NoHistory = false, LaunchMode = LaunchMode.SingleTop)]
    public class LaunchActivity : BaseActivity<LaunchViewModel>
    {
        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);
            SetContentView(Resource.Layout.LaunchLayout);
        }
    }
}
