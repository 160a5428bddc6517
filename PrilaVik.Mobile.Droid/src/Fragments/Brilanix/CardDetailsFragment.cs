/*
 * Shows card details as a list whose sections come from the view model, with card items drawn as a
 * barcode and a QR code. OnViewCreated builds the adapter first, then binds the toolbar title and
 * the adapter's items to the view model, so the adapter field must exist before the binding set is
 * applied. The nested adapter handles CardDetailsItemViewModel rows itself and hands every other
 * row type to BaseBrilanixAdapter.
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
    [Register("CardDetailsFragment")]
    public class CardDetailsFragment : BaseBrilanixFragment<CardDetailsViewModel>
    {
        private CardDetailsAdapter adapter;

        protected override int FragmentId => Resource.Layout.page_card_details;

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // This must come before the binding set. If the list view is not found, adapter stays
            // null and the Sections binding targets nothing.
            SetupListView();

            var set = this.CreateBindingSet<CardDetailsFragment, CardDetailsViewModel>();
            set.Bind(toolbar).For(nameof(toolbar.TitleText)).To(vm => vm.Title);
            // Sections go through the converter registered as ListViewGroup before reaching the
            // adapter, which receives each row as a FlatListCellViewModel.
            set.Bind(adapter).For(o => o.ItemsSource).To(vm => vm.Sections).WithConversion("ListViewGroup", null);
            set.Apply();
        }

        protected void SetupListView()
        {
            var listView = View?.FindViewById<MvxListView>(Resource.Id.listView);
            if (listView != null)
            {
                adapter = new CardDetailsAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);
                listView.Adapter = adapter;
            }
        }

        /// <summary>
        /// Custom adapter
        /// </summary>
        private class CardDetailsAdapter : BaseBrilanixAdapter
        {
            public CardDetailsAdapter(Android.Content.Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext) { }

            public override MvxFrameControl GetBindableViewByViewModel(View convertView, ViewGroup parent, FlatListCellViewModel item)
            {
                MvxFrameControl view;
                var cardDetailsItemViewModel = item.ViewModel as CardDetailsItemViewModel;
                if (cardDetailsItemViewModel != null)
                {
                    // convertView is not reused.
                    view = (MvxFrameControl)GetBindableViewByTemplateId(null, item, parent, Resource.Layout.item_card_details);
                    // The template was bound to the wrapping FlatListCellViewModel. This switches
                    // the data context to the inner item, so its bindings resolve against the card
                    // view model.
                    view.DataContext = item.ViewModel;
                    try
                    {
                        var bitmapBarcode = GetImageBitmap(cardDetailsItemViewModel.BarcodeDisplay, CodeType.Code128, "cardBarcode");
                        view.FindViewById<ImageView>(Resource.Id.barcodeImageView).SetImageBitmap(bitmapBarcode);

                        var bitmapQRcode = this.GetImageBitmap(cardDetailsItemViewModel.BarcodeDisplay, CodeType.QRCode, "cardQRcode");
                        view.FindViewById<ImageView>(Resource.Id.qrCodeImageView).SetImageBitmap(bitmapQRcode);
                    }
                    catch (Exception e)
                    {
                        var messageTextView = view.FindViewById<TextView>(Resource.Id.barcodeMessage);
                        messageTextView.Text = e.Message;
                        messageTextView.Visibility = ViewStates.Visible;
                    }

                }
                else
                {
                    view = base.GetBindableViewByViewModel(convertView, parent, item);
                }
                return view;
            }
        }
    }
}
