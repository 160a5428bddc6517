using Android.App;
using Android.Content.PM;
using Android.OS;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.ViewModels.Menu;

namespace PrilaVik.Mobile.Droid.Activities
{
    /// <summary>
    /// The main screen: its bottom tabs show Home, Customer and Account in content_frame, and the
    /// other screens of MainViewModel open in its containers.
    /// </summary>
    [Activity(Label = "MainActivity", Theme = "@style/AppTheme", MainLauncher = false, NoHistory = false, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : BaseDialogActivity<MainViewModel>
    {
        private static readonly int[] tabIds = { Resource.Id.bottom_home, Resource.Id.bottom_customer, Resource.Id.bottom_account };

        /// <summary>
        /// The tab asked for while no main activity was on top; the next one created shows it.
        /// </summary>
        public static TabIndex? PendingTab;

        protected override string[] BottomTitles => new[] { LocalizationConstants.Keyword.Home, LocalizationConstants.Keyword.Customer, LocalizationConstants.Keyword.Account };

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.MainLayout);
            SetupBottom();

            if (PendingTab is TabIndex tabIndex)
            {
                PendingTab = null;
                ShowTab(tabIndex);
            }
        }

        public void ShowTab(TabIndex tabIndex)
        {
            SetSelectedMenuItem(bottomNavigation.Menu.FindItem(tabIds[(int)tabIndex]));
            NavigateActions(tabIds[(int)tabIndex]);
        }

        public override void NavigateActions(int selectedItemId)
        {
            switch (selectedItemId)
            {
                case Resource.Id.bottom_home:
                    ViewModel.ShowHome(selectedItemId);
                    break;
                case Resource.Id.bottom_customer:
                    ViewModel.ShowCustomerInformation(selectedItemId);
                    break;
                case Resource.Id.bottom_account:
                    ViewModel.ShowAccount(selectedItemId);
                    break;
            }
        }
    }
}
