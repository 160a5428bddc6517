using Android.Content;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    /// <summary>
    /// List adapter for showroom rows, which are only shown.
    /// </summary>
    public class ShowroomAdapter : MvxAdapter
    {
        public ShowroomAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
        }
    }
}
