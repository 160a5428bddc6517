/*
 * Shows a category list inside a dialog-style activity, with a toolbar and bottom navigation.
 * OnCreate first runs the base setup, then inflates the layout, builds the toolbar, bottom bar and
 * list, and binds the toolbar's title and overflow flag to the view model. The list adapter gets
 * the view model's select command. Each scroll state change reports the last visible item to the
 * view model's appearing command. Bottom bar taps open either the promotion dialog or the showroom
 * dialog.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Droid.Fragments.Brilanix;
using PrilaVik.Mobile.Droid.Helpers;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Plugin.Color.Platforms.Android;

namespace PrilaVik.Mobile.Droid.Activities
{
    [Activity(Label = "CategoryDialogActivity", 
              Theme = "@style/AppTheme", 
              MainLauncher = false, 
              NoHistory = false, 
              LaunchMode = LaunchMode.SingleInstance, 
              WindowSoftInputMode=SoftInput.AdjustPan)]
    public class CategoryDialogActivity : BaseDialogActivity<CategoryDialogViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.CategoryDialog);
            SetupToolbar();
            SetupBottom();
            // The adapter captures ViewModel?.SelectItemCommand at this moment. If the view model
            // is still null here, the adapter keeps a null command.
            SetupListView(this);
            DismissKeyboard();

            using (var bindingSet = this.CreateBindingSet<CategoryDialogActivity, CategoryDialogViewModel>())
            {
                bindingSet.Bind(toolbar).For(v => v.TitleText).To(vm => vm.Title);
                bindingSet.Bind(toolbar).For(v => v.HasOverflowMenu).To(vm => vm.HasOverflowMenu);
                bindingSet.Apply();
            }
            // Runs after SetupBottom above, so bottomNavigation already holds the menu whose
            // service item is highlighted.
            SetSelectedMenuItem(bottomNavigation.Menu.FindItem(Resource.Id.navigationService));
        }

        public override void NavigateActions(int selectedItemId)
        {
            // Any other id, including the service item highlighted in OnCreate, falls through with
            // no action.
            switch (selectedItemId)
            {
                case Resource.Id.navigationPromotions:
                    ViewModel.ShowPromotionDialog();
                    break;
                case Resource.Id.navigationShowroomLocator:
                    ViewModel.ShowShowroomDialog();
                    break;
            }
        }

        private void SetupListView(Activity activity)
        {
            var listView = activity.FindViewById<SwipeToListView>(Resource.Id.listView);
            // When the layout has no listView, neither the scroll handler nor the adapter is
            // attached.
            if (listView != null)
            {
                listView.ScrollStateChanged += ListViewOnScrollStateChanged;
                              
                var adapter = new CategoryAdapter(activity, listView, (IMvxAndroidBindingContext)BindingContext)
                {
                    SelectItemCommand = ViewModel?.SelectItemCommand
                };

                listView.Adapter = adapter;
            }
        }

        private async void ListViewOnScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            var lastVisiblePosition = FindViewById<MvxListView>(Resource.Id.listView).LastVisiblePosition;
            // The comparison is lifted over nullable, so a null ViewModel or ModelList makes it
            // false and nothing runs. Example: LastVisiblePosition 9 with Count 10 passes item 9.
            if (lastVisiblePosition < ViewModel?.ModelList?.Count)
            {
                // Runs on every scroll state change (touch scroll, fling, idle), so the same item
                // can be reported several times in one gesture.
                await ViewModel?.AppearingCommand?.ExecuteAsync(ViewModel?.ModelList[lastVisiblePosition]);
            }
        }
    }
}
