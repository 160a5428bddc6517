using System;
using Android.Content;
using Android.Views;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Droid.Helpers;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    /// <summary>
    /// List adapter for promotion rows: a tap or a completed swipe on a row runs SelectItemCommand
    /// with the item the row shows.
    /// </summary>
    public class PromotionAdapter : MvxAdapter
    {
        public MvxCommand<PromotionItemViewModel> SelectItemCommand { get; set; }

        /// <summary>
        /// The rows tell their own item, so the list itself is not kept.
        /// </summary>
        public PromotionAdapter(Context context, SwipeToListView listView, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
        }

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            var view = base.GetBindableView(convertView, dataContext, parent, templateId);
            if (view is SwipeToListItemView row)
            {
                // A recycled row is bound again; removing first keeps one subscription each.
                row.OnClickCompleted -= SelectRow;
                row.OnClickCompleted += SelectRow;
                row.OnSwipeActionCompleted -= SelectRow;
                row.OnSwipeActionCompleted += SelectRow;
            }

            return view;
        }

        private void SelectRow(object sender, EventArgs args)
        {
            if (((SwipeToListItemView)sender).DataContext is PromotionItemViewModel itemViewModel)
            {
                SelectItemCommand?.Execute(itemViewModel);
            }
        }
    }
}
