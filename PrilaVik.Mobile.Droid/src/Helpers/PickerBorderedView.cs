/*
 * A LinearLayout that finds its child views by id after inflation. It shows or hides a half area,
 * colors the label and border, and subscribes to the spinner's selection event. Each selection
 * copies the chosen value and its description into the assigned view model. IsValid later switches
 * the border between its normal and invalid colors.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.ViewModels.Base;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.ViewModels;
using System;

namespace PrilaVik.Mobile.Droid.Helpers
{
    public class PickerBorderedView : LinearLayout
    {
        private View halfView = null;
        private View borderView = null;
        /// <summary>
        /// Read only in OnFinishInflate, so changing IsHalfScreen afterwards does not change the
        /// half area's visibility.
        /// </summary>
        private Boolean isHalfScreen = false;

        public Boolean IsHalfScreen
        {
            get
            {
                return isHalfScreen;
            }
            set
            {
                isHalfScreen = value;
            }
        }

        public PickerBorderedView(Context context) : base(context)
        {
        }

        public PickerBorderedView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PickerBorderedView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            halfView = FindViewById(Resource.Id.boarded_half_area);
            if (halfView != null)
            {
                // Gone rather than Invisible, so the hidden area takes no layout space.
                halfView.Visibility = isHalfScreen ? ViewStates.Visible : ViewStates.Gone;
            }
            TextView text = (TextView)FindViewById(Resource.Id.boarded_text);
            text.SetTextColor(AppColors.InvalidColor.ToNativeColor());
            borderView = FindViewById(Resource.Id.boarded_border);
            if (borderView != null)
            {
                borderView.SetBackgroundColor(AppColors.LightGrayTextColor.ToNativeColor());
            }
            DefaultValueSpinner spinner = (DefaultValueSpinner)FindViewById(Resource.Id.boarded_picker);
            // Removing the handler before adding it keeps a single subscription if OnFinishInflate
            // runs more than once.
            spinner.OnItemPositionSelected -= OnItemSelected;
            spinner.OnItemPositionSelected += OnItemSelected;
        }

        private void OnItemSelected(Object sender, int position)
        {
            // Selections are ignored until a ViewModel with AvailableValues is assigned. The same
            // position indexes both lists, so they must line up: position 2 takes the third value
            // and the third description.
            if (this.ViewModel != null && this.ViewModel.AvailableValues != null)
            {
                this.ViewModel.SelectedValue = this.ViewModel.AvailableValues[position];
                this.ViewModel.Value = this.ViewModel.AvailableValueDescriptions[position];
            }
        }

        /// <summary>
        /// Write-only: true restores the light gray border and false paints it invalid. It does
        /// nothing if no boarded_border view was found.
        /// </summary>
        public Boolean IsValid
        {
            set
            {
                if (this.borderView != null)
                {
                    if (value)
                    {
                        this.borderView.SetBackgroundColor(AppColors.LightGrayTextColor.ToNativeColor());
                    }
                    else
                    {
                        this.borderView.SetBackgroundColor(AppColors.InvalidColor.ToNativeColor());
                    }
                }
            }
        }

        public DefaultPickerTextCellViewModel ViewModel
        {
            get; set;
        }
    }
}
