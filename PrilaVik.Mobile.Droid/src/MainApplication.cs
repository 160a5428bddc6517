/*
 * Boots the Android app through MvvmCross with Setup and CoreApp, starts a "Startup" profiler
 * measurement when the runtime constructs the application, and shares its application context
 * statically.
 */
using System;

using Android.App;
using Android.Runtime;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Views;
using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Utils;

namespace PrilaVik.Mobile.Droid
{
    //Simple android MvvmCross application
    [Application]
    public class MainApplication : MvxAndroidApplication<Setup, CoreApp>
    {
        /// <summary>
        /// Assigned only in the constructor, so it stays null until Android creates the
        /// application.
        /// </summary>
        public static Android.Content.Context Context;

        public MainApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Profiler.Start("Startup");
            Context = ApplicationContext;
        }
    }
}
