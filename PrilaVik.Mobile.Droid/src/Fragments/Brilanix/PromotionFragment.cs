/*
 * Shows a swipeable promotion list whose scrolling drives the view model's AppearingCommand.
 * SetupListView subscribes to scroll state changes and attaches a PromotionAdapter that receives
 * the list view and the view model's SelectItemCommand. The scroll handler runs the command with
 * the model at the last visible row, but only when that position is within ModelList.
 */
using System;
using System.Linq;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Droid.Helpers;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("PromotionFragment")]
    public class PromotionFragment : BaseBrilanixFragment<PromotionViewModel>
    {
        protected override int FragmentId => Resource.Layout.page_promotion;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The scroll handler looks the list up again by this same id, so both must match.
            SetupListView(view);
            // This runs again after the base, which already dismissed the keyboard in its own
            // OnViewCreated.
            DismissKeyboard();

            var set = this.CreateBindingSet<PromotionFragment, PromotionViewModel>();
            set.Bind(toolbar).For(nameof(toolbar.TitleText)).To(vm => vm.Title);
            set.Apply();
        }

        private void SetupListView(View view)
        {
            var listView = view.FindViewById<SwipeToListView>(Resource.Id.listview);
            if (listView != null)
            {
                listView.ScrollStateChanged += ListViewOnScrollStateChanged;

                // SelectItemCommand is read once here. If ViewModel is null at setup, the adapter
                // gets null, and a command set on the view model later is not picked up.
                var adapter = new PromotionAdapter(Activity, listView, (IMvxAndroidBindingContext)BindingContext) { SelectItemCommand = ViewModel?.SelectItemCommand };
                listView.Adapter = adapter;
            }
        }

        private async void ListViewOnScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            var listView = View.FindViewById<MvxListView>(Resource.Id.listview);
            var lastVisiblePosition = listView.LastVisiblePosition;

            // Returns when nothing is visible (-1), when the position is at or past
            // ModelList.Count, or when ViewModel or ModelList is null.
            if (lastVisiblePosition < 0 || !(lastVisiblePosition < ViewModel?.ModelList?.Count))
                return;

            // ensure is the last item  
            await ViewModel?.AppearingCommand?.ExecuteAsync(ViewModel?.ModelList[lastVisiblePosition]);
        }
    }
}
