/*
 * Shows a guest the services of a category in a swipeable list, with a toolbar and the guest
 * bottom navigation. OnCreate sets the layout, finds the bars, gives the adapter the view model's
 * SelectItemCommand, loads more rows while scrolling, binds the toolbar title to Title and checks
 * the service item. NavigateActions sends the other two bottom items to their dialogs.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Droid.Fragments.Brilanix;
using PrilaVik.Mobile.Droid.Helpers;

namespace PrilaVik.Mobile.Droid.Activities
{
    /// <summary>
    /// The services of a category for a guest, with the bottom navigation of the guest dialogs.
    /// </summary>
    [Activity(Label = "ServiceDialogActivity", Theme = "@style/AppTheme", MainLauncher = false, NoHistory = false, LaunchMode = LaunchMode.SingleTask, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class ServiceDialogActivity : BaseDialogActivity<ServiceDialogViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // SetupToolbar and SetupBottom look up their views in this layout, so they must run
            // after SetContentView.
            SetContentView(Resource.Layout.ServiceDialog);
            SetupToolbar();
            SetupBottom();
            DismissKeyboard();

            var listView = FindViewById<SwipeToListView>(Resource.Id.listView);
            // With no view model yet, ViewModel? leaves the adapter without a select command
            // instead of throwing.
            listView.Adapter = new ServiceAdapter(this, listView, (IMvxAndroidBindingContext)BindingContext) { SelectItemCommand = ViewModel?.SelectItemCommand };
            // Each scroll hands the last visible row to AppearingCommand, which loads the next page.
            listView.ScrollStateChanged += async (sender, e) =>
            {
                // Keeps the index inside ModelList: with 20 items, position 19 loads and 20 does
                // not. When ModelList is null, the lifted comparison is false and nothing runs.
                if (listView.LastVisiblePosition < ViewModel?.ModelList?.Count)
                {
                    await ViewModel.AppearingCommand.ExecuteAsync(ViewModel.ModelList[listView.LastVisiblePosition]);
                }
            };

            var set = this.CreateBindingSet<ServiceDialogActivity, ServiceDialogViewModel>();
            set.Bind(toolbar).For(v => v.TitleText).To(vm => vm.Title);
            set.Apply();

            SetSelectedMenuItem(bottomNavigation.Menu.FindItem(Resource.Id.navigationService));
        }

        public override void NavigateActions(int selectedItemId)
        {
            // The service item, already shown, matches no case and does nothing.
            switch (selectedItemId)
            {
                case Resource.Id.navigationShowroomLocator:
                    ViewModel.ShowShowroomDialog();
                    break;
                case Resource.Id.navigationPromotions:
                    ViewModel.ShowPromotionDialog();
                    break;
            }
        }
    }
}
