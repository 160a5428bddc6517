using Android.Content.Res;
using Android.Views;
using Google.Android.Material.BottomNavigation;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.ViewModels;
using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Droid.Helpers;

namespace PrilaVik.Mobile.Droid.Activities
{
    /// <summary>
    /// Base for the screens with a title bar and bottom navigation: subclasses call SetupToolbar
    /// and SetupBottom after SetContentView, and choosing a bottom item calls NavigateActions.
    /// </summary>
    public abstract class BaseDialogActivity<TViewModel> : BaseActivity<TViewModel>
        where TViewModel : class, IMvxViewModel
    {
        protected DefaultToolbar toolbar;
        protected BottomNavigationView bottomNavigation;

        /// <summary>
        /// The localization keys of the bottom items' titles, in menu order.
        /// </summary>
        protected virtual string[] BottomTitles => new[] { LocalizationConstants.Keyword.Service, LocalizationConstants.Keyword.Showroom, LocalizationConstants.Keyword.Promotion };

        public abstract void NavigateActions(int selectedItemId);

        protected void SetupToolbar()
        {
            toolbar = FindViewById<DefaultToolbar>(Resource.Id.toolbar);
        }

        /// <summary>
        /// Hooks the bottom navigation up on the first call; every call titles its items in the
        /// current language and colours them.
        /// </summary>
        public void SetupBottom()
        {
            if (bottomNavigation == null)
            {
                bottomNavigation = FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation);
                bottomNavigation.NavigationItemSelected += (sender, e) => NavigateActions(e.Item.ItemId);
            }

            for (var index = 0; index < BottomTitles.Length; index++)
            {
                bottomNavigation.Menu.GetItem(index).SetTitle(BottomTitles[index].Localized());
            }

            SetBottomNavigationColors();
        }

        protected void SetSelectedMenuItem(IMenuItem menuItem)
        {
            menuItem?.SetChecked(true);
        }

        /// <summary>
        /// The checked item in the primary colour, the others in the unchecked colour.
        /// </summary>
        public virtual void SetBottomNavigationColors()
        {
            var colors = new ColorStateList(new[] { new[] { Android.Resource.Attribute.StateChecked }, new int[] { } },
                new[] { AppColors.PrimaryColor.ToNativeColor().ToArgb(), AppColors.NavIconUncheckedColor.ToNativeColor().ToArgb() });
            bottomNavigation.ItemIconTintList = colors;
            bottomNavigation.ItemTextColor = colors;
        }
    }
}
