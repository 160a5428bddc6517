/*
 * Showroom screen shown in the main content area, with a ShowroomAdapter list and the toolbar
 * title bound to the view model. Each change of the list's scroll state passes the item at the
 * last visible row to the view model's AppearingCommand.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mainContent)]
    [Register("ShowroomFragment")]
    public class ShowroomFragment : BaseBrilanixFragment<ShowroomViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_showroom;

        #region Life Cycle
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupListView(view);
            
            var set = this.CreateBindingSet<ShowroomFragment, ShowroomViewModel>();

            set.Bind(toolbar).For(v => v.TitleText).To(vm => vm.Title);
            
            set.Apply();
        }
        #endregion

        #region Event Handlers
        void SetupListView(View view)
        {
            if (view.FindViewById<MvxListView>(Resource.Id.listView) is MvxListView listView)
            {
                // The handler is only attached when the layout holds an MvxListView with this id;
                // otherwise the list is left unconfigured.
                listView.ScrollStateChanged += ListViewOnScrollStateChanged;
                var adapter = new ShowroomAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);
                listView.Adapter = adapter;
            }
        }

        async void ListViewOnScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
                // The view is looked up again on each event. For example, with rows 4 to 12
                // visible, item 12 goes to AppearingCommand.
                var position = View.FindViewById<MvxListView>(Resource.Id.listView).LastVisiblePosition;

                // A null list or view model makes the comparison false, so nothing runs. No row
                // shown (-1) or a position beyond the loaded items is skipped too.
                if (position >= 0 && position < ViewModel?.ModelList?.Count)
                {
                    await ViewModel?.AppearingCommand?.ExecuteAsync(ViewModel?.ModelList[position]);
                }
        }
        #endregion
    }
}
