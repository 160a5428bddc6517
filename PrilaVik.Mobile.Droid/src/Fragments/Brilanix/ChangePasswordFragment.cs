/*
 * Shows the change-password sections in the shared form layout, in MainViewModel's content_frame,
 * and adds it to the back stack.
 */
using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Menu;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("ChangePasswordFragment")]
    public class ChangePasswordFragment : BaseSectionsFragment<ChangePasswordViewModel>
    {
        protected override int FragmentId => Resource.Layout.page_form;
    }
}
