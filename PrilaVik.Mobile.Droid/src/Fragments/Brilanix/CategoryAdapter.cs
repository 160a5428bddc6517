/*
 * List adapter for category rows that are SwipeToListItemView cells. Each bound cell is tagged
 * with its item position, subscribed once to its click and swipe events, and has its type and
 * quantity labels greyed. Both events lead to ViewItemDetail, which looks the item up by the tag
 * and passes it to SelectItemCommand. When the item source is cleared, NotifyDataSetChanged first
 * detaches the handlers from the rows still visible.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Droid.Helpers;
using MvvmCross.Binding.Extensions;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Plugin.Color.Platforms.Android;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    public class CategoryAdapter : MvxAdapter
    {
        readonly SwipeToListView listView;

        public MvxCommand<CategoryItemViewModel> SelectItemCommand { get; set; }

        public CategoryAdapter(Context context, SwipeToListView listView, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
            this.listView = listView;
        }

        /// <summary>
        /// Reports zero rows while ItemsSource is null.
        /// </summary>
        public override int Count => ItemsSource?.Count() ?? 0;

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            if (base.GetBindableView(convertView, dataContext, parent, templateId) is SwipeToListItemView view)
            {
                // The position is written on every bind because a recycled cell can now show a
                // different item.
                view.Tag = ItemsSource.GetPosition(dataContext);

                // Removing before adding keeps exactly one subscription on a recycled cell, so a
                // tap runs the handler once rather than once per reuse.
                view.OnClickCompleted -= ItemClickCompleted;
                view.OnClickCompleted += ItemClickCompleted;

                view.OnSwipeActionCompleted -= SwipeActionCompleted;
                view.OnSwipeActionCompleted += SwipeActionCompleted;

                var textViewIds = new List<int>()
                {
                    Resource.Id.typeTextView,
                    Resource.Id.quantityTextView
                };

                // This runs on every bind and overrides whatever color the layout gives these
                // labels.
                foreach (var id in textViewIds)
                {
                    if (view.FindViewById<TextView>(id) is TextView textView)
                    {
                        textView.SetTextColor(AppColors.LightGrayTextColor.ToNativeColor());
                    }
                }

                return view;
            }

            return base.GetBindableView(convertView, dataContext, parent, templateId);
        }
        #region overridden

        public override void NotifyDataSetChanged()
        {
            // Only on a cleared source do the visible rows drop their handlers; otherwise the base
            // refresh runs alone.
            if (ItemsSource == null)
            {
                for (int i = 0; i < listView?.ChildCount; i++)
                {
                    if (listView?.GetChildAt(i) is SwipeToListItemView view)
                    {
                        view.OnClickCompleted -= ItemClickCompleted;
                        view.OnSwipeActionCompleted -= SwipeActionCompleted;
                    }
                }
            }

            base.NotifyDataSetChanged();
        }
        #endregion

        #region Event Handlers
        void SwipeActionCompleted(object sender, System.EventArgs args)
        {
            if (sender is SwipeToListItemView view)
            {
                ViewItemDetail(view);
            }
        }

        void ItemClickCompleted(object sender, System.EventArgs args)
        {
            if (sender is SwipeToListItemView view)
            {
                ViewItemDetail(view);
            }
        }

        void ViewItemDetail(SwipeToListItemView swipeToListItemView)
        {
            // The tag is read back as a position. For example, a cell tagged 3 selects
            // ItemsSource.ElementAt(3) and hands it to the command.
            int position = (int)swipeToListItemView?.Tag;
            if (ItemsSource?.ElementAt(position) is CategoryItemViewModel itemViewModel)
            {
                // With no command assigned, taps and swipes do nothing.
                SelectItemCommand?.Execute(itemViewModel);
            }
        }
        #endregion
    }
}
