/*
 * Gives activities two ways to hide the soft keyboard: DismissKeyboard resolves IKeyboardService
 * from the MvvmCross container on each call, and DismissKeyboardHandler wraps it in an
 * EventHandler signature so it can be subscribed to events.
 */
using System;
using MvvmCross;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using PrilaVik.Mobile.Core.Services.Interfaces;

namespace PrilaVik.Mobile.Droid.Activities
{
    /// <summary>
    /// Base for the app's activities, bound to their view model.
    /// </summary>
    public abstract class BaseActivity<TViewModel> : MvxActivity<TViewModel>
        where TViewModel : class, IMvxViewModel
    {
        protected void DismissKeyboard()
        {
            Mvx.IoCProvider.Resolve<IKeyboardService>().DismissKeyboard();
        }

        protected void DismissKeyboardHandler(object sender, EventArgs e)
        {
            DismissKeyboard();
        }
    }
}
