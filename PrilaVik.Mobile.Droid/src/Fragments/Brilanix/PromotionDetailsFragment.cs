/*
 * Shows the promotion details view model in the content frame of the activity hosting
 * MainViewModel, as a BaseSectionsFragment section.
 */
using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Menu;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("PromotionDetailsFragment")]
    public class PromotionDetailsFragment : BaseSectionsFragment<PromotionDetailsViewModel>
    {
    }
}
