using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Droid.Fragments.Base;
using PrilaVik.Mobile.Droid.Presenters;

namespace PrilaVik.Mobile.Droid.Fragments.Account
{
    /// <summary>
    /// Hosted as the bottom-navigation account tab inside the main view model: the header from
    /// the layout, then the widgets and the footer.
    /// </summary>
    [BottomNavigationFragmentPresentation(ActivityHostViewModelType = typeof(MainViewModel),
        FragmentContentId = Resource.Id.content_frame, TabActionId = Resource.Id.bottom_account)]
    [Register("AccountFragment")]
    public class AccountFragment : BaseDynamicContentListFragment<AccountViewModel>
    {
        protected override int FragmentId => Resource.Layout.page_account;

        protected override int ListViewId => Resource.Id.listView;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var adapter = new BaseDynamicContentListAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);
            ListView.Adapter = adapter;

            var set = this.CreateBindingSet<AccountFragment, AccountViewModel>();
            // The converter adds the footer of the view model it is given after the widgets.
            set.Bind(adapter).For(o => o.ItemsSource).To(vm => vm.DataSource).WithConversion("AccountListItemSource", ViewModel);
            set.Apply();
        }
    }
}
