using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace PrilaVik.Mobile.Droid.Helpers
{
    /// <summary>
    /// A spinner that tells the position of each item chosen.
    /// </summary>
    public class DefaultValueSpinner : Spinner
    {
        public event EventHandler<int> OnItemPositionSelected;

        public DefaultValueSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ItemSelected += (sender, e) => OnItemPositionSelected?.Invoke(this, e.Position);
        }
    }
}
