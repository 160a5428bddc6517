using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Droid.Fragments.Brilanix;

namespace PrilaVik.Mobile.Droid.Fragments.Account
{
    /// <summary>
    /// Opened from sign-in over the form, in the activity on top; its layout binds the name and
    /// the send button.
    /// </summary>
    [MvxFragmentPresentation(fragmentContentId: Resource.Id.content_frame, addToBackStack: true)]
    [Register("ResetPasswordFragment")]
    public class ResetPasswordFragment : BaseBrilanixFragment<ResetPasswordViewModel>
    {
        protected override int FragmentId => Resource.Layout.page_reset_password;
    }
}
