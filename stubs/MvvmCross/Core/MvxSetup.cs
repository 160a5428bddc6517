// Stand-in for MvvmCross's setup: builds the IoC container, the presenter, navigation, converters and the app.
using System.Linq;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Core
{
    /// <summary>
    /// Initialize makes a new Mvx.IoCProvider and registers, in this order: the presenter and the
    /// navigation service (both built on first use), the value converter registry and the binding
    /// name registry; then InitializeFirstChance, the app (registered as IMvxApplication) and its
    /// Initialize, the converters, and InitializeLastChance. Start with
    /// Mvx.IoCProvider.Resolve&lt;IMvxAppStart&gt;().StartAsync(hint).
    /// </summary>
    public abstract class MvxSetup
    {
        public void Initialize()
        {
            var iocProvider = MvxIoCProvider.Initialize();
            iocProvider.RegisterSingleton<IMvxViewPresenter>(CreateViewPresenter);
            iocProvider.LazyConstructAndRegisterSingleton<IMvxNavigationService, MvxNavigationService>();
            var converters = new MvxValueConverterRegistry();
            iocProvider.RegisterSingleton<IMvxValueConverterLookup>(converters);
            iocProvider.RegisterSingleton<IMvxValueConverterRegistry>(converters);
            var bindingNames = new MvxBindingNameRegistry();
            iocProvider.RegisterSingleton(bindingNames);
            FillBindingNames(bindingNames);

            InitializeFirstChance(iocProvider);
            var application = CreateApp(iocProvider);
            iocProvider.RegisterSingleton(application);
            application.Initialize();
            FillValueConverters(converters);
            InitializeLastChance(iocProvider);
        }

        protected virtual void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
        }

        protected virtual void InitializeLastChance(IMvxIoCProvider iocProvider)
        {
        }

        protected virtual IMvxViewPresenter CreateViewPresenter() => new MvxStackViewPresenter();

        protected abstract IMvxApplication CreateApp(IMvxIoCProvider iocProvider);

        /// <summary>
        /// Registers the converters of the app's assembly and of the setup's own by name.
        /// </summary>
        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
            => registry.Fill(new[] { Mvx.IoCProvider.Resolve<IMvxApplication>().GetType().Assembly, GetType().Assembly });

        /// <summary>
        /// The platform names here the default binding property of its view types.
        /// </summary>
        protected virtual void FillBindingNames(MvxBindingNameRegistry registry)
        {
        }
    }

    public abstract class MvxSetup<TApplication> : MvxSetup
        where TApplication : class, IMvxApplication
    {
        protected override IMvxApplication CreateApp(IMvxIoCProvider iocProvider) => iocProvider.IoCConstruct<TApplication>();
    }
}
