using Android.App;
using Android.Content.PM;
using Android.OS;
using PrilaVik.Mobile.Core.ViewModels.Settings;

namespace PrilaVik.Mobile.Droid.Activities
{
    /// <summary>
    /// The language choice opened from sign-in; its layout, shared with LanguagesFragment, binds it.
    /// </summary>
    [Activity(Label = "LanguagesDialogActivity", Theme = "@style/AppTheme", MainLauncher = false, NoHistory = false, LaunchMode = LaunchMode.SingleTop)]
    public class LanguagesDialogActivity : BaseActivity<LanguagesDialogViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.fragment_languages);
        }
    }
}
