using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using PrilaVik.Mobile.Core.ViewModels;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    /// <summary>
    /// Opened over sign-up or the customer screens, in the activity on top.
    /// </summary>
    [MvxFragmentPresentation(fragmentContentId: Resource.Id.content_frame, addToBackStack: true)]
    [Register("CodeVerifyFragment")]
    public class CodeVerifyFragment : BaseSectionsFragment<CodeVerifyViewModel>
    {
        protected override int FragmentId => Resource.Layout.page_code_verify;
    }
}
