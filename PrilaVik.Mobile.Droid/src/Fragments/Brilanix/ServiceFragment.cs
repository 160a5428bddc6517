/*
 * Shows services in a swipeable list under the main screen's bottom navigation, wires row
 * selection to the view model's SelectItemCommand through ServiceAdapter, binds the toolbar title,
 * and reports the last visible service on scroll changes. OnViewCreated runs the base setup,
 * builds the list, calls DismissKeyboard, then applies the binding.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Droid.Fragments.Base;
using PrilaVik.Mobile.Droid.Helpers;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.Views;
using PrilaVik.Mobile.Core;
using MvvmCross.Plugin.Color.Platforms.Android;
using PrilaVik.Mobile.Core.ViewModels.Menu;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    /// <summary>
    /// Hosted in bottom_nav of the MainViewModel screen and not added to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.bottom_nav, false)]
    [Register("ServiceFragment")]
    public class ServiceFragment : BaseBrilanixFragment<ServiceViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_services;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetupListView(view);
            DismissKeyboard();

            var set = this.CreateBindingSet<ServiceFragment, ServiceViewModel>();
            set.Bind(toolbar)
                .For(nameof(DefaultToolbar.TitleText))
                .To(vm => vm.Title);
            set.Apply();
        }

        private void SetupListView(View view)
        {
            // If lv_tabs is missing, no scroll handler or adapter is attached.
            var listView = view.FindViewById<SwipeToListView>(Resource.Id.lv_tabs);
            if (listView != null)
            {
                listView.ScrollStateChanged += ListViewOnScrollStateChanged;

                // SelectItemCommand is read from ViewModel once here, so the adapter does not see
                // a later change to the view model's command, and a null ViewModel leaves taps and
                // swipes inert.
                var adapter = new ServiceAdapter(Activity, listView, (IMvxAndroidBindingContext) BindingContext)
                {
                    SelectItemCommand = ViewModel?.SelectItemCommand,
                };

                listView.Adapter = adapter;
            }
        }

        /// <summary>
        /// Passes the last visible entry to AppearingCommand on every scroll state change. A
        /// position of -1 (no row shown) or one at or past the list's count is skipped, and so is
        /// the case where ModelList is null, because the lifted comparison is then false.
        /// </summary>
        private async void ListViewOnScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            var lastVisiblePosition = View.FindViewById<MvxListView>(Resource.Id.lv_tabs).LastVisiblePosition;

            if (lastVisiblePosition >= 0 && lastVisiblePosition < ViewModel?.ModelList?.Count)
            {
                // The position doubles as the ModelList index; for example, a last visible row of
                // 4 sends ModelList[4].
                await ViewModel?.AppearingCommand?.ExecuteAsync(ViewModel?.ModelList[lastVisiblePosition]);
            }
        }
    }
}
