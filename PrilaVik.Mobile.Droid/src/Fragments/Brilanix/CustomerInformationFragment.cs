using Android.Runtime;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Droid.Presenters;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    /// <summary>
    /// Hosted as the bottom-navigation customer tab inside the main view model: the member's
    /// barcode, and the points below.
    /// </summary>
    [BottomNavigationFragmentPresentation(ActivityHostViewModelType = typeof(MainViewModel),
        FragmentContentId = Resource.Id.content_frame, TabActionId = Resource.Id.bottom_customer)]
    [Register("CustomerInformationFragment")]
    public class CustomerInformationFragment : BaseSectionsFragment<CustomerInformationViewModel>
    {
        protected override int FragmentId => Resource.Layout.page_customer_information;
    }
}
