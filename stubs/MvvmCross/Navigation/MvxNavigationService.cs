// Stand-in for MvvmCross's navigation service: builds view models by IoC, prepares and initializes them, and hands them to the presenter.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel;
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>;
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter, TResult>;
        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewPresenter presenter;
        private readonly IMvxIoCProvider iocProvider;
        private static int showing;

        public MvxNavigationService(IMvxViewPresenter presenter, IMvxIoCProvider iocProvider)
        {
            this.presenter = presenter;
            this.iocProvider = iocProvider;
        }

        /// <summary>
        /// The navigations whose view model is still being initialized or shown (the device
        /// stand-in waits for them).
        /// </summary>
        public static int Showing => showing;

        public Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            => Show(Load(viewModelType, null), presentationBundle);

        public Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            => Show(Load(viewModelType, vm => ((IMvxViewModel<TParameter>)vm).Prepare(param)), presentationBundle);

        public Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel
            => Navigate(typeof(TViewModel), presentationBundle, cancellationToken);

        public Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>
            => Navigate(typeof(TViewModel), param, presentationBundle, cancellationToken);

        /// <summary>
        /// Completes with the result given to Close, or with default when the view model's view is
        /// destroyed first.
        /// </summary>
        public async Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            // This stub ignores the cancellation token. In MvvmCross, cancelling it closes the
            // view model with a default result.
            var closeCompletionSource = new TaskCompletionSource<object>();
            await Show(Load(typeof(TViewModel), vm =>
            {
                ((TViewModel)vm).CloseCompletionSource = closeCompletionSource;
                ((TViewModel)vm).Prepare(param);
            }), presentationBundle);
            try
            {
                return (TResult)await closeCompletionSource.Task;
            }
            catch (OperationCanceledException)
            {
                return default;
            }
        }

        public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
            => presenter.Close(viewModel);

        public async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            // Taken off first, so that the view's ViewDestroy does not cancel the result.
            var closeCompletionSource = viewModel.CloseCompletionSource;
            viewModel.CloseCompletionSource = null;
            if (await Close(viewModel, cancellationToken))
            {
                closeCompletionSource?.TrySetResult(result);
                return true;
            }
            viewModel.CloseCompletionSource = closeCompletionSource;
            return false;
        }

        private async Task<IMvxViewModel> Load(Type viewModelType, Action<IMvxViewModel> prepare)
        {
            var viewModel = (IMvxViewModel)iocProvider.IoCConstruct(viewModelType);
            viewModel.Prepare();
            prepare?.Invoke(viewModel);
            await viewModel.Initialize();
            return viewModel;
        }

        private async Task<bool> Show(Task<IMvxViewModel> loading, IMvxBundle presentationBundle)
        {
            Interlocked.Increment(ref showing);
            try
            {
                var request = new MvxViewModelInstanceRequest(await loading) { PresentationValues = presentationBundle?.Data };
                return await presenter.Show(request);
            }
            finally
            {
                Interlocked.Decrement(ref showing);
            }
        }
    }
}
