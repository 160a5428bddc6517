/*
 * Shows a product list whose scrolling drives the view model's AppearingCommand. SetupListView
 * attaches a ProductAdapter and subscribes to scroll state changes. On each scroll state change
 * the handler finds the last visible row and, when that position indexes into ModelList, runs
 * AppearingCommand with that model. The adapter greys two optional message labels on every row it
 * builds.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding.Extensions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Color.Platforms.Android;

using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Droid.Helpers;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("ProductFragment")]
    public class ProductFragment : BaseBrilanixFragment<ProductViewModel>
    {
        protected override int FragmentId => Resource.Layout.page_product;

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetupListView(view);

            var set = this.CreateBindingSet<ProductFragment, ProductViewModel>();
            set.Bind(toolbar).For(nameof(toolbar.TitleText)).To(vm => vm.Title);
            set.Apply();
        }

        private void SetupListView(View view)
        {
            var listView = view.FindViewById<MvxListView>(Resource.Id.listview);
            if (listView != null)
            {
                // The handler is subscribed only when the list view exists. It looks up the list
                // again by the same listview id.
                listView.ScrollStateChanged += ListViewOnScrollStateChanged;

                var adapter = new ProductAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);
                listView.Adapter = adapter;
            }
        }

        private async void ListViewOnScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            var listView = View.FindViewById<MvxListView>(Resource.Id.listview);
            var lastVisiblePosition = listView.LastVisiblePosition;

            // LastVisiblePosition is -1 when no row is shown. If ViewModel or ModelList is null,
            // the comparison with the null count is false, so the negated test returns early.
            // Example: with 20 models, position 19 passes and position 20 returns.
            if (lastVisiblePosition < 0 || !(lastVisiblePosition < ViewModel?.ModelList?.Count))
                return;

            // ensure is the last item  
            await ViewModel?.AppearingCommand?.ExecuteAsync(ViewModel?.ModelList[lastVisiblePosition]);
        }

        /// <summary>
        /// Custom adapter
        /// </summary>
        private class ProductAdapter : MvxAdapter
        {
            public ProductAdapter(Android.Content.Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext) { }

            public override int Count
            {
                get
                {
                    // This is zero when ItemsSource is null. Otherwise the extension enumerates
                    // the source to count it.
                    return ItemsSource?.Count() ?? 0;
                }
            }

            protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
            {
                var view = base.GetBindableView(convertView, dataContext, parent, templateId) as MvxFrameControl;
                if (view != null)
                {
                    // Either label may be absent from a template, and missing ones are skipped.
                    var textViewIds = new List<int>();
                    textViewIds.Add(Resource.Id.promotionPriceMessage);
                    textViewIds.Add(Resource.Id.usePointMessage);

                    foreach (int textViewId in textViewIds)
                    {
                        var textView = view.FindViewById<TextView>(textViewId);
                        if (textView != null)
                        {
                            textView.SetTextColor(AppColors.LightGrayTextColor.ToNativeColor());
                        }
                    }
                    return view;
                }
                // This is reached when the base view is not an MvxFrameControl. The base builds
                // the view again, and it is returned without recolouring.
                return base.GetBindableView(convertView, dataContext, parent, templateId);
            }
        }
    }
}
