/*
 * Hosts the showrooms screen as one tab of a bottom-navigation dialog. It inflates
 * activity_showroom, sets up the toolbar, bottom bar and list, binds the toolbar title and
 * overflow menu to the view model, and marks the account tab as selected. The other tabs ask the
 * view model to open their dialogs, and scrolling passes the last visible item to the appearing
 * command.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Droid.Fragments.Brilanix;
using Java.Lang;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace PrilaVik.Mobile.Droid.Activities
{
    [Activity(
    Label = "ShowroomDialogActivity",
    MainLauncher = false,
    NoHistory = false,
    Theme = "@style/AppTheme",
    WindowSoftInputMode = SoftInput.AdjustResize,
    LaunchMode = LaunchMode.SingleTask
    )]
    public class ShowroomDialogActivity : BaseDialogActivity<ShowroomDialogViewModel>
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_showroom);
            SetupToolbar();
            SetupBottom();
            SetupListView(this);
            DismissKeyboard();

            var set = this.CreateBindingSet<ShowroomDialogActivity, ShowroomDialogViewModel>();
            set.Bind(toolbar).For(a => a.TitleText).To(vm => vm.Title);
            set.Bind(toolbar).For(a => a.HasOverflowMenu).To(vm => vm.HasOverflowMenu);
            set.Apply();

            // The account tab stands for this screen, which matches the promotion screen opening
            // the showroom dialog for action_account.
            SetSelectedMenuItem(bottomNavigation.Menu.FindItem(Resource.Id.action_account));
        }

        public override void NavigateActions(int selectedItemId)
        {
            // action_brand opens promotions and action_hospitals opens services; action_account
            // and unknown ids fall through.
            switch (selectedItemId)
            {
                case Resource.Id.action_brand:
                    ViewModel.ShowPromotionDialog();
                    break;
                case Resource.Id.action_hospitals:
                    ViewModel.ShowServiceDialog();
                    break;
            }
        }

        private void SetupListView(Activity activity)
        {
            MvxListView listView = activity.FindViewById<MvxListView>(Resource.Id.listview);
            if (listView != null)
            {
                listView.ScrollStateChanged += ListViewOnScrollStateChanged;

                // Unlike the promotion list, this adapter is given no select command.
                var adapter = new ShowroomAdapter(this, BindingContext as IMvxAndroidBindingContext);
                listView.Adapter = adapter;
            }
        }

        private async void ListViewOnScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            //if current postion is less than the last retrieved item on list
            var position = FindViewById<MvxListView>(Resource.Id.listview).LastVisiblePosition;

            // A null view model or list makes the lifted comparison false, so the command runs
            // only for an index inside ModelList.
            if (position < ViewModel?.ModelList?.Count)
                await ViewModel?.AppearingCommand?.ExecuteAsync(ViewModel?.ModelList[position]);
        }
    }
}
