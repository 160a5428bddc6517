// Stand-in for MvvmCross.Views' IMvxView: a view that shows a view model.
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    public interface IMvxView
    {
        IMvxViewModel ViewModel { get; set; }
    }
}
