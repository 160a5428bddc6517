/*
 * Hosts the home screen as a bottom navigation tab inside the main view model's content frame,
 * listing dynamic content items. After the base view setup, a BaseDynamicContentListAdapter is
 * attached to the inherited ListView. Its items are bound straight to DataSource, without the
 * ListViewGroup converter the other Brilanix lists use.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;

using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Droid.Fragments.Base;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Droid.Helpers;
using PrilaVik.Mobile.Droid.Presenters;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    [BottomNavigationFragmentPresentation(ActivityHostViewModelType = typeof(MainViewModel),
        FragmentContentId = Resource.Id.content_frame, TabActionId = Resource.Id.bottom_home)]
    [Register("HomeFragment")]
    public class HomeFragment : BaseDynamicContentListFragment<HomeViewModel>
    {
        protected override int FragmentId => Resource.Layout.page_brilanix_home;

        /// <summary>
        /// Resource id of the list view in page_brilanix_home.
        /// </summary>
        protected override int ListViewId => Resource.Id.listView;

        private BaseDynamicContentListAdapter adapter;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            adapter = new BaseDynamicContentListAdapter(this.Activity, (MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext)this.BindingContext);
            // ListView is inherited and base.OnViewCreated runs first. A null ListView here would
            // throw on this assignment.
            ListView.Adapter = adapter;

            var set = this.CreateBindingSet<HomeFragment, HomeViewModel>();
            set.Bind(adapter).For(o => o.ItemsSource).To(vm => vm.DataSource);
            set.Apply();
        }
    }
}
