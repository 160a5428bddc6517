// Stands in for Material Components' (Xamarin.Google.Android.Material) bottom navigation bar.
using System;
using Android;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.BottomNavigation
{
    /// <summary>
    /// A bar of menu items, filled from the menu file its layout element names in app:menu, the
    /// first one checked; the device taps an item by setting SelectedItemId.
    /// </summary>
    public class BottomNavigationView : FrameLayout
    {
        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var menu = attrs.GetAttributeValue(null, "menu");
            if (menu != null)
            {
                new MenuInflater().Inflate(AppResources.Value(menu), Menu);
                Menu.GetItem(0).SetChecked(true);
            }
        }

        public IMenu Menu { get; } = new global::Android.Views.Menu();

        public ColorStateList ItemIconTintList { get; set; }

        public ColorStateList ItemTextColor { get; set; }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        /// <summary>
        /// Selecting an item tells the listener; the item is checked unless the listener declines.
        /// </summary>
        public int SelectedItemId
        {
            get
            {
                for (var index = 0; index < Menu.Size(); index++)
                {
                    if (Menu.GetItem(index).IsChecked)
                    {
                        return Menu.GetItem(index).ItemId;
                    }
                }

                return -1;
            }
            set
            {
                var item = Menu.FindItem(value);
                var args = new NavigationItemSelectedEventArgs(true, item);
                NavigationItemSelected?.Invoke(this, args);
                if (args.Handled)
                {
                    item.SetChecked(true);
                }
            }
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }
    }
}
