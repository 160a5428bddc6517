/*
 * Shows card items in a swipeable list under the main screen's bottom navigation, binds the
 * toolbar title to the view model, and reports the last visible card to the view model when the
 * scroll state changes. OnViewCreated builds the list adapter before it applies the title binding.
 * The nested adapter tags each row with its item index and tints two text views. Taps and
 * completed swipes share one path, which looks up the item by that index and runs
 * SelectCardCommand.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Droid.Fragments.Base;
using PrilaVik.Mobile.Droid.Helpers;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using PrilaVik.Mobile.Core;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.Views;
using PrilaVik.Mobile.Core.ViewModels.Menu;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    /// <summary>
    /// Presented inside the bottom_nav container of the MainViewModel host; the third argument is
    /// false, so the fragment is not added to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.bottom_nav, false)]
    [Register("CardFragment")]
	public class CardFragment : BaseBrilanixFragment<CardViewModel>
    {
        CardAdapter adapter;
        protected override int FragmentId => Resource.Layout.fragment_cards;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // The base setup runs first, and the toolbar used in the binding below is a member the
            // base fragment supplies.
            base.OnViewCreated(view, savedInstanceState);
            SetupListView(view);

            var set = this.CreateBindingSet<CardFragment, CardViewModel>();
            set.Bind(toolbar)
                .For(nameof(DefaultToolbar.TitleText))
                .To(vm => vm.Title);
            set.Apply();
        }

        private void SetupListView(View view)
        {
            var listView = view.FindViewById<SwipeToListView>(Resource.Id.lv_tabs);
            if (listView != null)
            {
                listView.ScrollStateChanged += ListViewOnScrollStateChanged;

                // The command is read from ViewModel only at this moment; if ViewModel is null
                // here, SelectCardCommand stays null and taps and swipes run nothing.
                adapter = new CardAdapter(Activity, listView, (IMvxAndroidBindingContext) BindingContext)
                {
                    SelectCardCommand = ViewModel?.SelectItemCommand,
				};

                listView.Adapter = adapter;
            }
        }

        /// <summary>
        /// The last visible position is checked against zero and ModelList.Count before indexing,
        /// so -1 or an out-of-range position never reaches the indexer. A null ModelList makes the
        /// comparison false, and nothing runs.
        /// </summary>
        private async void ListViewOnScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            var lastVisiblePosition = View.FindViewById<SwipeToListView>(Resource.Id.lv_tabs).LastVisiblePosition;

            if (lastVisiblePosition >= 0 && lastVisiblePosition < ViewModel?.ModelList?.Count)
            {
                // The list position is used directly as the ModelList index, so rows must match
                // ModelList one to one; with 10 cards and the last visible row at 9, ModelList[9]
                // is passed.
                await ViewModel?.AppearingCommand?.ExecuteAsync(ViewModel?.ModelList[lastVisiblePosition]);
            }
        }


        private class CardAdapter : MvxAdapter
        {
            private readonly SwipeToListView listView;

            public MvxCommand<CardItemViewModel> SelectCardCommand { get; set; }

            public CardAdapter(Context context, SwipeToListView listView, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
            {
                this.listView = listView;
            }

            /// <summary>
            /// A null ItemsSource gives zero rows; otherwise the source is enumerated to count it.
            /// </summary>
            public override int Count => ItemsSource?.Count() ?? 0;

            protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
            {
                if (base.GetBindableView(convertView, dataContext, parent, templateId) is SwipeToListItemView swipeToListItemView)
                {
                    // The item's index in ItemsSource is stored on the row so the handlers can
                    // find the item later; the third card, for example, gets Tag 2.
                    swipeToListItemView.Tag = ItemsSource.GetPosition(dataContext);

                    // Rows are reused by the list, so each handler is removed before it is added
                    // again; without this, a recycled row would run the command once per earlier
                    // bind.
                    swipeToListItemView.OnClickCompleted -= ItemClickCompleted;
                    swipeToListItemView.OnClickCompleted += ItemClickCompleted;

                    swipeToListItemView.OnSwipeActionCompleted -= SwipeActionCompleted;
                    swipeToListItemView.OnSwipeActionCompleted += SwipeActionCompleted;

                    // Both text views are recolored light gray on every bind, and an id missing
                    // from the row layout is skipped.
                    var textViewIds = new List<int>()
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

                // Rows that are not SwipeToListItemView come from the base implementation without
                // a tag, handlers or tinting.
                return base.GetBindableView(convertView, dataContext, parent, templateId);
            }

            public override void NotifyDataSetChanged()
            {
                // With no source left, the handlers are removed from the rows now attached to the
                // list; if listView is null, the lifted comparison is false and the loop does not
                // run.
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
                // A row tagged 2 looks up ItemsSource.ElementAt(2); if the source is null or that
                // element is not a CardItemViewModel, the cast gives null and nothing runs.
                var position = (int)(swipeToListItemView?.Tag);
                var itemViewModel = (ItemsSource?.ElementAt(position) as CardItemViewModel);

                if (itemViewModel != null)
                {
                    SelectCardCommand?.Execute(itemViewModel);
                }
            }
        }
    }
}
