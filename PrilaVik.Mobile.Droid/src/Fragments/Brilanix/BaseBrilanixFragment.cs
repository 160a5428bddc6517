/*
 * Abstract base for the Brilanix fragments. It supplies a default layout and back button, styles
 * the toolbar and handles the soft keyboard across the lifecycle. OnViewCreated runs the base
 * setup, then SetupToolbar, then DismissKeyboard, so a subclass that calls base first can bind
 * against the toolbar field. The global layout listener is added in OnStart and removed in OnStop,
 * so each start is paired with one stop.
 */
using Android.Graphics;
using Android.Webkit;
using Android.Widget;
using Android.Runtime;
using Android.Views;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.ViewModels;

using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Droid.Fragments.Base;
using PrilaVik.Mobile.Droid.Helpers;
using PrilaVik.Mobile.Droid.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    public abstract class BaseBrilanixFragment<TViewModel> : BaseFragment<TViewModel>
        where TViewModel : MvxViewModel
    {
        public DefaultToolbar toolbar;

        protected override int FragmentId => Resource.Layout.fragment_brilanix_view;
        protected override bool HasBackButton => true;

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetupToolbar();
            DismissKeyboard();
        }

        // Prevent Keyboard Shifted
        public override void OnStart()
        {
            base.OnStart();
            AddGlobalLayoutListenerToRootView();
        }

        public override void OnStop()
        {
            DismissKeyboard();
            RemoveGlobalLayoutListenerFromRootView();
            base.OnStop();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            RemoveKeyboardTouchViewIfNeeded();
        }

        private void SetupToolbar()
        {
            // This is null when View is null or the layout has no toolbar id. The styling below is
            // then skipped, and toolbar stays null for subclasses that bind to it. The cast throws
            // if the found view is not a DefaultToolbar.
            toolbar = (DefaultToolbar)View?.FindViewById(Resource.Id.toolbar);
            if (toolbar != null)
            {
                toolbar.HasBackButton = HasBackButton;
                toolbar.HasListOptions = false;
                toolbar.PrimaryColor = AppColors.PrimaryColor.ToNativeColor();
                toolbar.SetBackgroundColor(Android.Graphics.Color.White);
                toolbar.SetTitleTextColor(AppColors.MediumGrayTextColor.ToNativeColor());
            }
        }
    }
}
