using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using PrilaVik.Mobile.Core.ViewModels;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    /// <summary>
    /// Opened from sign-in over the form, in the activity on top.
    /// </summary>
    [MvxFragmentPresentation(fragmentContentId: Resource.Id.content_frame, addToBackStack: true)]
    [Register("SignUpFragment")]
    public class SignUpFragment : BaseSectionsFragment<SignUpViewModel>
    {
        protected override int FragmentId => Resource.Layout.page_form;
    }
}
