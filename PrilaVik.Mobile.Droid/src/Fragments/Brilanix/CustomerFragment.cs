/*
 * Lists customer information in sections from the view model, with a barcode and QR code for the
 * customer row and a separate footer layout. SetupListView creates the adapter before the binding
 * set ties the toolbar title to Title and the adapter's items to Sections through the
 * ListViewGroup converter. The nested adapter checks each row in order: footer first, then
 * customer information, then the base adapter for anything else.
 */
using System;

using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Plugin.Color.Platforms.Android;

using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("CustomerFragment")]
    public class CustomerFragment : BaseBrilanixFragment<CustomerViewModel>
    {
        private CustomerAdapter adapter;

        /// <summary>
        /// This returns the same layout the base class returns, so the override changes nothing.
        /// </summary>
        protected override int FragmentId => Resource.Layout.fragment_brilanix_view;

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetupListView();

            var set = this.CreateBindingSet<CustomerFragment, CustomerViewModel>();
            set.Bind(toolbar).For(nameof(toolbar.TitleText)).To(vm => vm.Title);
            set.Bind(adapter).For(o => o.ItemsSource).To(vm => vm.Sections).WithConversion("ListViewGroup", null);
            set.Apply();
        }

        protected void SetupListView()
        {
            var listView = View?.FindViewById<MvxListView>(Resource.Id.listView);
            if (listView != null)
            {
                adapter = new CustomerAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);
                listView.Adapter = adapter;
            }
        }

        /// <summary>
        /// Custom adapter
        /// </summary>
        private class CustomerAdapter : BaseBrilanixAdapter
        {
            public CustomerAdapter(Android.Content.Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext) { }

            public override MvxFrameControl GetBindableViewByViewModel(View convertView, ViewGroup parent, FlatListCellViewModel item)
            {
                MvxFrameControl view;
                if (item.ViewModel is CustomerFooterViewModel)
                {
                    // Unlike the customer information row, the footer template is created with the
                    // inner view model as its data context, so no reassignment follows.
                    view = (MvxFrameControl)GetBindableViewByTemplateId(null, item.ViewModel, parent, Resource.Layout.item_customer_detail);
                }
                else
                {
                    var customerInformationsViewModel = item.ViewModel as CustomerInformationsViewModel;
                    if (customerInformationsViewModel != null)
                    {
                        // A fresh view is inflated each time, because null is passed instead of
                        // convertView. The template starts bound to the wrapper item and is
                        // rebound on the next line.
                        view = (MvxFrameControl)GetBindableViewByTemplateId(null, item, parent, Resource.Layout.item_space_barcode);
                        view.DataContext = item.ViewModel;
                        try
                        {
                            // Both images are encoded from the same BarcodeDisplay value, one as
                            // Code 128 and one as a QR code.
                            var bitmapBarcode = this.GetImageBitmap(customerInformationsViewModel.BarcodeDisplay, CodeType.Code128, "customerBarcode");
                            view.FindViewById<ImageView>(Resource.Id.barcodeImageView).SetImageBitmap(bitmapBarcode);

                            var bitmapQRcode = this.GetImageBitmap(customerInformationsViewModel.BarcodeDisplay, CodeType.QRCode, "customerQRcode");
                            view.FindViewById<ImageView>(Resource.Id.qrCodeImageView).SetImageBitmap(bitmapQRcode);
                        }
                        catch (Exception ex)
                        {
                            var messageTextView = view.FindViewById<TextView>(Resource.Id.barcodeMessage);
                            messageTextView.Text = ex.Message;
                            messageTextView.Visibility = ViewStates.Visible;
                        }
                    } else {
                        // Rows of any other type are built by the base adapter, which receives
                        // convertView.
                        view = base.GetBindableViewByViewModel(convertView, parent, item);
                    }
                }
                return view;
            }
        }
    }
}
