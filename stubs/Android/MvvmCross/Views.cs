// Stands in for MvvmCross's Android views (MvvmCross.Platforms.Android.Views and .Views.Fragments):
// the application, and activities and fragments that carry a view model through their lifecycle.
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views
{
    public abstract class MvxAndroidApplication<TMvxAndroidSetup, TApplication> : Application
        where TMvxAndroidSetup : MvxAndroidSetup<TApplication>, new()
        where TApplication : class, IMvxApplication
    {
        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            MvxAndroidSetupSingleton.Reset(() => new TMvxAndroidSetup());
        }
    }

    /// <summary>
    /// An activity bound to its view model: the layout set by id is inflated with its bindings, and
    /// the lifecycle tells the view model (created, appearing, appeared, disappearing, disappeared,
    /// destroyed). The first one created runs the setup.
    /// </summary>
    public class MvxActivity : AppCompatActivity, IMvxView, IMvxBindingContextOwner
    {
        public MvxActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public IMvxViewModel ViewModel
        {
            get => BindingContext.DataContext as IMvxViewModel;
            set => BindingContext.DataContext = value;
        }

        public override void SetContentView(int layoutResID) => SetContentView(this.BindingInflate(layoutResID, null));

        protected override void OnCreate(Bundle savedInstanceState)
        {
            MvxAndroidSetupSingleton.EnsureInitialized();
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        protected override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        protected override void OnPause()
        {
            base.OnPause();
            ViewModel?.ViewDisappearing();
        }

        protected override void OnStop()
        {
            base.OnStop();
            ViewModel?.ViewDisappeared();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy(IsFinishing);
        }
    }

    public class MvxActivity<TViewModel> : MvxActivity
        where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    /// <summary>
    /// The launcher activity: once the setup has run, it starts the app (IMvxAppStart).
    /// </summary>
    public abstract class MvxSplashScreenActivity<TMvxAndroidSetup, TApplication> : MvxActivity
        where TMvxAndroidSetup : MvxAndroidSetup<TApplication>, new()
        where TApplication : class, IMvxApplication
    {
        protected MvxSplashScreenActivity()
        {
            MvxAndroidSetupSingleton.RegisterSetupType(() => new TMvxAndroidSetup());
        }

        protected override void OnResume()
        {
            base.OnResume();
            var appStart = Mvx.IoCProvider.Resolve<IMvxAppStart>();
            if (!appStart.IsStarted)
            {
                appStart.StartAsync();
            }
        }
    }
}

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    /// <summary>
    /// A fragment bound to its view model, whose lifecycle tells the view model as an activity's does;
    /// it is destroyed for good when removed or when its activity finishes.
    /// </summary>
    public class MvxFragment : Fragment, IMvxView, IMvxBindingContextOwner
    {
        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public virtual IMvxViewModel ViewModel
        {
            get => BindingContext.DataContext as IMvxViewModel;
            set => BindingContext.DataContext = value;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            ((MvxAndroidBindingContext)BindingContext).Context = Activity;
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            base.OnPause();
            ViewModel?.ViewDisappearing();
        }

        public override void OnStop()
        {
            base.OnStop();
            ViewModel?.ViewDisappeared();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy(IsRemoving || Activity.IsFinishing);
        }
    }
}
