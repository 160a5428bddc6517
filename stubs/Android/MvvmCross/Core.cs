// Stands in for MvvmCross's Android setup (MvvmCross.Platforms.Android.Core) and its current-top-activity service.
using System;
using Android.App;
using Android.Device;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    /// <summary>
    /// The activity on top of the device's stack.
    /// </summary>
    internal sealed class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public Activity Activity => DeviceScreen.TopActivity;
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    /// <summary>
    /// Sets MvvmCross up for the views of the setup's own assembly, shown by the Android presenter.
    /// </summary>
    public abstract class MvxAndroidSetup<TApplication> : MvxSetup<TApplication>
        where TApplication : class, IMvxApplication
    {
        protected override void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
            iocProvider.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
            base.InitializeFirstChance(iocProvider);
        }

        protected override IMvxViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(new[] { GetType().Assembly });

        protected override void FillBindingNames(MvxBindingNameRegistry registry) => MvxAndroidBindingBuilder.FillBindingNames(registry);
    }

    /// <summary>
    /// The app process's one setup: registered by the application (or the splash screen), run by
    /// the first MvvmCross activity that is created.
    /// </summary>
    internal static class MvxAndroidSetupSingleton
    {
        private static readonly object gate = new object();
        private static Func<MvxSetup> createSetup;
        private static bool initialized;

        /// <summary>
        /// A new app process: the setup will run again.
        /// </summary>
        public static void Reset(Func<MvxSetup> create)
        {
            lock (gate)
            {
                createSetup = create;
                initialized = false;
            }
        }

        public static void RegisterSetupType(Func<MvxSetup> create)
        {
            lock (gate)
            {
                createSetup = createSetup ?? create;
            }
        }

        public static void EnsureInitialized()
        {
            lock (gate)
            {
                if (!initialized)
                {
                    initialized = true;
                    createSetup().Initialize();
                }
            }
        }
    }
}
