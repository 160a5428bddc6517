/*
 * Binds service items to a swipeable list, stores each row's item index on the row, and turns both
 * a tap and a completed swipe into one call of SelectItemCommand with that item. Row handlers are
 * re-attached on every bind and detached from the attached rows when the source becomes null. The
 * owner of the adapter supplies the command and the list view.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Droid.Fragments.Brilanix;
using PrilaVik.Mobile.Droid.Helpers;
using MvvmCross.Binding.Extensions;
using MvvmCross.Commands;
using Mvx = MvvmCross.Mvx;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Plugin.Color.Platforms.Android;
using System.Collections.Generic;
using System.Linq;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    public class ServiceAdapter : MvxAdapter
    {
        private readonly SwipeToListView listView;

        public MvxCommand<ServiceItemViewModel> SelectItemCommand { get; set; }

        /// <summary>
        /// listView is kept only so NotifyDataSetChanged can reach the rows attached to it.
        /// </summary>
        public ServiceAdapter(Context context, SwipeToListView listView, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
            this.listView = listView;
        }

        /// <summary>
        /// A null source counts as zero rows.
        /// </summary>
        public override int Count => ItemsSource?.Count() ?? 0;

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            if (base.GetBindableView(convertView, dataContext, parent, templateId) is SwipeToListItemView swipeToListItemView)
            {
                // The item's index in ItemsSource is stored as the row's Tag, and ViewItemDetail
                // reads it back to find the item.
                swipeToListItemView.Tag = ItemsSource.GetPosition(dataContext);

                // A reused row already carries these handlers, so each is removed before it is
                // added; one tap then runs the command once.
                swipeToListItemView.OnClickCompleted -= ItemClickCompleted;
                swipeToListItemView.OnClickCompleted += ItemClickCompleted;

                swipeToListItemView.OnSwipeActionCompleted -= SwipeActionCompleted;
                swipeToListItemView.OnSwipeActionCompleted += SwipeActionCompleted;

                var textViewIds = new List<int>
                {
                    Resource.Id.sale_purchase_pay_end_text,
                    Resource.Id.sale_purchase_pay_end_value,
                };

                foreach (var id in textViewIds)
                {
                    var textView = swipeToListItemView.FindViewById<TextView>(id);

                    if (textView != null)
                    {
                        textView.SetTextColor(AppColors.LightGrayTextColor.ToNativeColor());
                    }
                }

                return swipeToListItemView;
            }

            return base.GetBindableView(convertView, dataContext, parent, templateId);
        }

        public override void NotifyDataSetChanged()
        {
            // When the source is cleared, handlers are detached from the attached rows so a later
            // tap or swipe on them does nothing; a null listView skips the loop.
            if (ItemsSource == null)
            {
                for (var i = 0; i < listView?.ChildCount; i++)
                {
                    if (listView?.GetChildAt(i) is SwipeToListItemView swipeToListItemView)
                    {
                        swipeToListItemView.OnClickCompleted -= ItemClickCompleted;
                        swipeToListItemView.OnSwipeActionCompleted -= SwipeActionCompleted;
                    }
                }
            }

            base.NotifyDataSetChanged();
        }

        private void SwipeActionCompleted(object sender, System.EventArgs args)
        {
            if (sender is SwipeToListItemView swipeToListItemView)
            {
                ViewItemDetail(swipeToListItemView);
            }
        }

        private void ItemClickCompleted(object sender, System.EventArgs args)
        {
            if (sender is SwipeToListItemView swipeToListItemView)
            {
                ViewItemDetail(swipeToListItemView);
            }
        }

        private void ViewItemDetail(SwipeToListItemView swipeToListItemView)
        {
            // For a row with Tag 3, ElementAt(3) is looked up; a null source, or an element that
            // is not a ServiceItemViewModel, gives null and no command runs.
            var position = (int)(swipeToListItemView?.Tag);
            var itemViewModel = (ItemsSource?.ElementAt(position) as ServiceItemViewModel);

            if (itemViewModel != null)
            {
                SelectItemCommand?.Execute(itemViewModel);
            }
        }
    }
}
