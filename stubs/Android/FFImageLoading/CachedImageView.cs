// Stands in for FFImageLoading's Android view (Xamarin.FFImageLoading): an ImageView whose image is
// loaded through the image service.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace FFImageLoading.Views
{
    public class CachedImageView : ImageView
    {
        public CachedImageView(Context context) : base(context)
        {
        }

        public CachedImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CachedImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

// PrilaVik.Mobile.Droid imports this namespace without using anything in it.
namespace FFImageLoading.Svg.Droid
{
    internal static class Unused
    {
    }
}
