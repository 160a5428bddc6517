// Stand-in for MvvmCross's IMvxViewPresenter, with a plain stack presenter for when no platform presents views.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> Close(IMvxViewModel viewModel);
    }

    /// <summary>
    /// Keeps the shown view models as a stack (the last is on top) and runs their view lifecycle
    /// as a view would: the covered one disappears, and closing the top one brings back the one
    /// below.
    /// </summary>
    public class MvxStackViewPresenter : IMvxViewPresenter
    {
        private readonly List<IMvxViewModel> viewModels = new List<IMvxViewModel>();

        public IReadOnlyList<IMvxViewModel> ViewModels
        {
            get
            {
                lock (viewModels)
                {
                    return viewModels.ToList();
                }
            }
        }

        public Task<bool> Show(MvxViewModelRequest request)
        {
            var viewModel = ((MvxViewModelInstanceRequest)request).ViewModelInstance;
            var covered = ViewModels.LastOrDefault();
            covered?.ViewDisappearing();
            covered?.ViewDisappeared();
            lock (viewModels)
            {
                viewModels.Add(viewModel);
            }
            viewModel.ViewCreated();
            viewModel.ViewAppearing();
            viewModel.ViewAppeared();
            return Task.FromResult(true);
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            IMvxViewModel uncovered = null;
            bool wasTop;
            lock (viewModels)
            {
                var index = viewModels.IndexOf(viewModel);
                if (index < 0)
                {
                    return Task.FromResult(false);
                }
                wasTop = index == viewModels.Count - 1;
                viewModels.RemoveAt(index);
                if (wasTop)
                {
                    uncovered = viewModels.LastOrDefault();
                }
            }
            if (wasTop)
            {
                viewModel.ViewDisappearing();
                viewModel.ViewDisappeared();
            }
            viewModel.ViewDestroy(true);
            uncovered?.ViewAppearing();
            uncovered?.ViewAppeared();
            return Task.FromResult(true);
        }
    }
}
