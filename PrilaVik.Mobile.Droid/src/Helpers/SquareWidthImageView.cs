/*
 * Makes a cached image view square by measuring its height under the same constraint as its width.
 */
using System;
using Android.Widget;
using Android.Content;
using Android.Util;
using FFImageLoading.Views;
using FFImageLoading.Transformations;

namespace PrilaVik.Mobile.Droid.Helpers
{
    public class SquareWidthImageView : CachedImageView
    {
        public SquareWidthImageView(Context context) : base(context) { }
        public SquareWidthImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// The Xamarin runtime uses this handle constructor to wrap an existing Java instance.
        /// </summary>
        public SquareWidthImageView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
        {
            // Passing the width spec as the height spec makes the base measure both sides under
            // one constraint, so an exact 120px width spec asks for a 120px height too.
            base.OnMeasure (widthMeasureSpec, widthMeasureSpec);
        }
    }
}
