using System;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.Views;

namespace PrilaVik.Mobile.Droid.Helpers
{
    /// <summary>
    /// A list row, the root of its template, that reports a tap and a sideways swipe longer than
    /// a third of its width.
    /// </summary>
    public class SwipeToListItemView : MvxFrameControl
    {
        private float downX;

        public event EventHandler OnClickCompleted;

        public event EventHandler OnSwipeActionCompleted;

        public SwipeToListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Click += (sender, e) => OnClickCompleted?.Invoke(this, e);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                downX = e.GetX();
            }
            else if (e.Action == MotionEventActions.Up && Math.Abs(e.GetX() - downX) > Width / 3f)
            {
                OnSwipeActionCompleted?.Invoke(this, EventArgs.Empty);
                return true;
            }

            return base.OnTouchEvent(e);
        }
    }
}
