using Android.Content;
using Android.Util;
using MvvmCross.Platforms.Android.Binding.Views;

namespace PrilaVik.Mobile.Droid.Helpers
{
    /// <summary>
    /// A bindable list whose rows are SwipeToListItemViews, which report taps and swipes.
    /// </summary>
    public class SwipeToListView : MvxListView
    {
        public SwipeToListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
