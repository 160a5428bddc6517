// Stand-in for MvvmCross's MvxApplication and MvxAppStart: the app registers its services and its start, which opens the first screen.
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public interface IMvxApplication
    {
        void Initialize();
    }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Registers TMvxAppStart as the IMvxAppStart, built on first resolve.
        /// </summary>
        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
            => Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();
    }

    public interface IMvxAppStart
    {
        bool IsStarted { get; }

        Task StartAsync(object hint = null);
    }

    public abstract class MvxAppStart : IMvxAppStart
    {
        private int started;

        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application;
            NavigationService = navigationService;
        }

        protected IMvxApplication Application { get; }

        protected IMvxNavigationService NavigationService { get; }

        public bool IsStarted => started != 0;

        /// <summary>
        /// Opens the first screen, unless a start already did.
        /// </summary>
        public async Task StartAsync(object hint = null)
        {
            if (!IsStarted)
            {
                await NavigateToFirstViewModel(hint);
            }
            Interlocked.Exchange(ref started, 1);
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }
}
