using Android.Content;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using PrilaVik.Mobile.Core;

namespace PrilaVik.Mobile.Droid.Fragments.Base
{
    /// <summary>
    /// Shows the widgets of a dynamic page, each a list of actions, and the account footer that
    /// the Account page adds after them.
    /// </summary>
    public class BaseDynamicContentListAdapter : MvxAdapter
    {
        public BaseDynamicContentListAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
        }

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            var itemTemplateId = dataContext is AccountFooterViewModel ? Resource.Layout.item_account_footer : Resource.Layout.item_actions_widget;
            return base.GetBindableView(convertView, dataContext, parent, itemTemplateId);
        }
    }
}
