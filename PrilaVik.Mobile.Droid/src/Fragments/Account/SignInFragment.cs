using Android.OS;
using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Droid.Activities;

namespace PrilaVik.Mobile.Droid.Fragments.Account
{
    /// <summary>
    /// The sign-in form. LoginLayout declares it, and then it signs in through LoginActivity's
    /// view model; a navigation to SignInViewModel shows it in LoginActivity too.
    /// </summary>
    [MvxFragmentPresentation(typeof(LoginInViewModel), Resource.Id.content_frame)]
    [Register("SignInFragment")]
    public class SignInFragment : SignInBaseFragment<SignInViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_sign_in;

        public override void OnCreate(Bundle savedInstanceState)
        {
            ViewModel = ViewModel ?? (Activity as LoginActivity)?.ViewModel;
            base.OnCreate(savedInstanceState);
        }
    }
}
