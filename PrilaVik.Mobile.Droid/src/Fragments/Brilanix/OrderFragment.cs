/*
 * Shows orders in a plain bindable list under the main screen's bottom navigation, binds the
 * toolbar title to the view model's Title, and sends the last visible order to AppearingCommand
 * whenever the scroll state changes. OnViewCreated runs the base setup, then builds the list
 * adapter, then applies the title binding. The nested adapter adds no click or swipe handling; it
 * only tints two text views in each bound row.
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
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Commands;
using PrilaVik.Mobile.Core;
using MvvmCross.Plugin.Color.Platforms.Android;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Core.ViewModels.Base;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    /// <summary>
    /// Shown in the bottom_nav container of the MainViewModel host and not added to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.bottom_nav, false)]
    [Register("OrderFragment")]
    public class OrderFragment : BaseBrilanixFragment<OrderViewModel>
    {
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetupListView(view);

            var set = this.CreateBindingSet<OrderFragment, OrderViewModel>();
            set.Bind(toolbar)
                .For(nameof(DefaultToolbar.TitleText))
                .To(vm => vm.Title);
            set.Apply();
        }

        protected override int FragmentId => Resource.Layout.fragment_order;

        private void SetupListView(View view)
        {
            var listView = view.FindViewById<MvxListView>(Resource.Id.lv_tabs);
            if (listView != null)
            {
                listView.ScrollStateChanged += ListViewOnScrollStateChanged;

                // The adapter is held only by the list; it takes the fragment's binding context,
                // cast to the Android binding context type.
                var adapter = new OrderAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);

                listView.Adapter = adapter;
            }
        }


        /// <summary>
        /// When scrolling stops or starts, the last visible order is sent to AppearingCommand. A
        /// position below zero (no row shown) or at or past ModelList.Count is skipped, and so is
        /// the case where ModelList is null.
        /// </summary>
        private async void ListViewOnScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            var lastVisiblePosition = View.FindViewById<MvxListView>(Resource.Id.lv_tabs).LastVisiblePosition;

            if (lastVisiblePosition >= 0 && lastVisiblePosition < ViewModel?.ModelList?.Count)
            {
                // List positions are used as ModelList indices, so each row is assumed to match
                // the order at the same index.
                await ViewModel?.AppearingCommand?.ExecuteAsync(ViewModel?.ModelList[lastVisiblePosition]);
            }
        }

        private class OrderAdapter : MvxAdapter
        {
            public OrderAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
            {
            }

            /// <summary>
            /// A null ItemsSource gives zero rows; otherwise the source is enumerated to count it.
            /// </summary>
            public override int Count => ItemsSource?.Count() ?? 0;

            protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
            {
                // Only rows whose root is an MvxFrameControl get tinted; the light gray color is
                // set again on every bind, and an id missing from the layout is skipped.
                if (base.GetBindableView(convertView, dataContext, parent, templateId) is MvxFrameControl mvxFrameControl)
                {
                    var textViewIds = new List<int>
                    {
                        Resource.Id.sale_purchase_pay_end_text,
                        Resource.Id.date_text,
                    };

                    foreach (var id in textViewIds)
                    {
                        var textView = mvxFrameControl.FindViewById<TextView>(id);

                        if (textView != null)
                        {
                            textView.SetTextColor(AppColors.LightGrayTextColor.ToNativeColor());
                        }
                    }

                    return mvxFrameControl;
                }

                // Any other row view comes from the base implementation untinted.
                return base.GetBindableView(convertView, dataContext, parent, templateId);
            }
        }
    }
}
