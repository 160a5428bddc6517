/*
 * Turns layout changes of the top activity's window into keyboard show and hide events for the
 * shared code. AttachEvents hooks the listener to the window's root view and DetachEvents unhooks
 * it. OnGlobalLayout then compares the visible frame with the view's height and raises an event
 * only when the estimate flips.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using MvvmCross;
using MvvmCross.Platforms.Android;
using PrilaVik.Mobile.Core.Services.Interfaces;

namespace PrilaVik.Mobile.Droid.Services
{
    /// <summary>
    /// Watches the layout of the top activity: the keyboard counts as shown while it hides more
    /// than 15% of the window, as BaseFragment also reckons.
    /// </summary>
    public class KeyboardService : Java.Lang.Object, IKeyboardService, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private View rootView;
        /// <summary>
        /// Starts false, so a first layout with the keyboard hidden raises nothing.
        /// </summary>
        private bool isKeyboardShown;

        public event EventHandler OnKeyboardShow;

        public event EventHandler OnKeyboardHide;

        private static Android.App.Activity Activity => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        public void AttachEvents()
        {
            // Detaching first keeps the listener from being added twice or left on an earlier
            // activity's view.
            DetachEvents();
            rootView = Activity?.Window?.DecorView;
            rootView?.ViewTreeObserver?.AddOnGlobalLayoutListener(this);
        }

        public void DetachEvents()
        {
            rootView?.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);
            rootView = null;
        }

        public void DismissKeyboard()
        {
            var inputMethodManager = (InputMethodManager)Activity?.GetSystemService(Context.InputMethodService);
            if (Activity?.CurrentFocus != null)
            {
                inputMethodManager?.HideSoftInputFromWindow(Activity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }

        public void OnGlobalLayout()
        {
            var visibleFrame = new Rect();
            rootView.GetWindowVisibleDisplayFrame(visibleFrame);
            // With a height of 2000, a visible bottom of 1200 leaves 800 covered, above 300, so
            // the keyboard counts as shown; a bottom of 1900 leaves 100, so it counts as hidden.
            var isShown = rootView.Height - visibleFrame.Bottom > rootView.Height * 0.15;
            if (isShown != isKeyboardShown)
            {
                isKeyboardShown = isShown;
                (isShown ? OnKeyboardShow : OnKeyboardHide)?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
