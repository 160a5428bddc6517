/*
 * Hosts the promotions screen as one tab of a bottom-navigation dialog. It inflates the layout,
 * sets up the toolbar, bottom bar and list, binds the toolbar title and overflow menu to the view
 * model, and marks the brand tab as selected. Tapping another tab asks the view model to open the
 * matching dialog. On each scroll state change, the last visible item is passed to the view
 * model's appearing command.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using Android.Views;
using Android.Views.Animations;
using FFImageLoading.Views;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Droid.Fragments.Brilanix;
using PrilaVik.Mobile.Droid.Helpers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using Java.Lang;

namespace PrilaVik.Mobile.Droid.Activities
{
    [Activity(
      Label = "PromotionDialogActivity",
      MainLauncher = false,
      NoHistory = false,
      Theme = "@style/AppTheme",
      WindowSoftInputMode = SoftInput.AdjustResize,
      LaunchMode = LaunchMode.SingleTask
      )]

    public class PromotionDialogActivity : BaseDialogActivity<PromotionDialogViewModel>
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // This must come before the setup calls, which look up views in activity_promotion;
            // SetupListView skips wiring if the list is not found.
            SetContentView(Resource.Layout.activity_promotion);
            SetupToolbar();
            SetupBottom();
            SetupListView(this);
            DismissKeyboard();

            var set = this.CreateBindingSet<PromotionDialogActivity, PromotionDialogViewModel>();
            set.Bind(toolbar).For(a => a.TitleText).To(vm => vm.Title);
            set.Bind(toolbar).For(a => a.HasOverflowMenu).To(vm => vm.HasOverflowMenu);
            set.Apply();

            // Highlights the brand tab as the one this activity represents.
            SetSelectedMenuItem(bottomNavigation.Menu.FindItem(Resource.Id.action_brand));
        }

        public override void NavigateActions(int selectedItemId)
        {
            // action_hospitals opens the service dialog and action_account opens the showroom
            // dialog; any other id, including action_brand, falls through without navigating.
            switch (selectedItemId)
            {
                case Resource.Id.action_hospitals:
                    ViewModel.ShowServiceDialog();
                    break;
                case Resource.Id.action_account:
                    ViewModel.ShowShowroomDialog();
                    break;
            }
        }

        private void SetupListView(Activity activity)
        {
            var listView = activity.FindViewById<SwipeToListView>(Resource.Id.listview);
            if (listView != null)
            {
                listView.ScrollStateChanged += ListViewOnScrollStateChanged;

                // The select command stays null while there is no view model.
                var adapter = new PromotionAdapter(this, listView, BindingContext as IMvxAndroidBindingContext)
                {
                    SelectItemCommand = ViewModel?.SelectItemCommand
                };

                listView.Adapter = adapter;
            }
        }

        private async void ListViewOnScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            //if current postion is less than the last retrieved item on list
            var position = FindViewById<MvxListView>(Resource.Id.listview).LastVisiblePosition;

            // If ViewModel or ModelList is null, the lifted comparison with a null count is false,
            // so nothing runs. Otherwise, with 20 items and a last visible position of 19, item 19
            // is passed to AppearingCommand.
            if (position < ViewModel?.ModelList?.Count)
                await ViewModel?.AppearingCommand?.ExecuteAsync(ViewModel?.ModelList[position]);
        }
    }
}
