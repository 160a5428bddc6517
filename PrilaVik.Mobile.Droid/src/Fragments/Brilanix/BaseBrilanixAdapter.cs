using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Base;
using ZXing;
using ZXing.Common;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    /// <summary>
    /// Shows the rows that the "ListViewGroup" converter makes of a view model's sections: each
    /// cell in the template of its kind, bound to the cell itself, group titles as headers and
    /// anything else as a spacer. Subclasses take over the rows of their own cells.
    /// </summary>
    public class BaseBrilanixAdapter : MvxAdapter
    {
        private static readonly Dictionary<Type, int> cellTemplates = new Dictionary<Type, int>
        {
            { typeof(DefaultTextCellViewModel), Resource.Layout.cell_default_text },
            { typeof(DefaultTextPasswordCellViewModel), Resource.Layout.cell_default_password },
            { typeof(SimpleTextCellViewModel), Resource.Layout.cell_simple_text },
            { typeof(PromotionDetailsItemViewModel), Resource.Layout.item_promotion_details },
        };

        /// <summary>
        /// The last drawing of each name, with the value it shows.
        /// </summary>
        private static readonly Dictionary<string, (string Value, Bitmap Bitmap)> drawings = new Dictionary<string, (string, Bitmap)>();

        public BaseBrilanixAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
        }

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            return dataContext is FlatListCellViewModel item
                ? GetBindableViewByViewModel(convertView, parent, item)
                : base.GetBindableView(convertView, dataContext, parent, templateId);
        }

        public virtual MvxFrameControl GetBindableViewByViewModel(View convertView, ViewGroup parent, FlatListCellViewModel item)
        {
            if (item.ViewModel is CustomerInformationsViewModel customerInformationsViewModel)
            {
                return GetBarcodeView(parent, customerInformationsViewModel, customerInformationsViewModel.BarcodeDisplay);
            }

            if (item.ViewModel != null && cellTemplates.TryGetValue(item.ViewModel.GetType(), out var cellTemplateId))
            {
                return (MvxFrameControl)GetBindableViewByTemplateId(convertView, item.ViewModel, parent, cellTemplateId);
            }

            var templateId = string.IsNullOrEmpty(item.GroupTitle) ? Resource.Layout.cell_frame_content_border : Resource.Layout.cell_header_menu_option;
            return (MvxFrameControl)GetBindableViewByTemplateId(convertView, item, parent, templateId);
        }

        /// <summary>
        /// Binds the template as MvxAdapter does, without the choice of template by view model.
        /// </summary>
        protected View GetBindableViewByTemplateId(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            return base.GetBindableView(convertView, dataContext, parent, templateId);
        }

        /// <summary>
        /// Draws the value as a Code 128 barcode or a QR code. The drawing is kept under its name
        /// and drawn again only when the value changes; an empty value throws.
        /// </summary>
        protected Bitmap GetImageBitmap(string value, CodeType codeType, string name)
        {
            if (!drawings.TryGetValue(name, out var drawing) || drawing.Value != value)
            {
                var writer = new BarcodeWriterPixelData
                {
                    Format = codeType == CodeType.QRCode ? BarcodeFormat.QR_CODE : BarcodeFormat.CODE_128,
                    Options = new EncodingOptions { Width = 400, Height = codeType == CodeType.QRCode ? 400 : 120, Margin = 1 }
                };
                var pixelData = writer.Write(value);
                // The pixels come as B, G, R, A bytes, which read as little-endian ARGB ints.
                var colors = new int[pixelData.Width * pixelData.Height];
                Buffer.BlockCopy(pixelData.Pixels, 0, colors, 0, pixelData.Pixels.Length);
                drawings[name] = drawing = (value, Bitmap.CreateBitmap(colors, pixelData.Width, pixelData.Height, Bitmap.Config.Argb8888));
            }

            return drawing.Bitmap;
        }

        /// <summary>
        /// The barcode template with the value drawn both ways, or with the reason it could not be.
        /// </summary>
        private MvxFrameControl GetBarcodeView(ViewGroup parent, object viewModel, string barcode)
        {
            var view = (MvxFrameControl)GetBindableViewByTemplateId(null, viewModel, parent, Resource.Layout.item_space_barcode);
            var message = view.FindViewById<TextView>(Resource.Id.barcodeMessage);
            try
            {
                view.FindViewById<ImageView>(Resource.Id.barcodeImageView).SetImageBitmap(GetImageBitmap(barcode, CodeType.Code128, "barcode"));
                view.FindViewById<ImageView>(Resource.Id.qrCodeImageView).SetImageBitmap(GetImageBitmap(barcode, CodeType.QRCode, "qrCode"));
            }
            catch (Exception e)
            {
                message.Text = e.Message;
                message.Visibility = ViewStates.Visible;
            }

            return view;
        }
    }
}
