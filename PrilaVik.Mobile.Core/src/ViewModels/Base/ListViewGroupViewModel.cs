/*
 * Bundles a grouped list's section collection with an optional header and footer, each typed as
 * object. Assigning any of them raises a change notification.
 */
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class ListViewGroupViewModel : MvxViewModel
    {
        private object _headerViewModel;
        private MvxObservableCollection<CellGroupViewModel> _sectionViewModels;
        private object _footerViewModel;

        public virtual object HeaderViewModel { get => _headerViewModel; set { _headerViewModel = value; RaisePropertyChanged(() => HeaderViewModel); } }
        /// <summary>
        /// Replacing the collection raises SectionViewModels. Additions and removals inside it are
        /// reported by the observable collection itself.
        /// </summary>
        public virtual MvxObservableCollection<CellGroupViewModel> SectionViewModels { get => _sectionViewModels; set { _sectionViewModels = value; RaisePropertyChanged(() => SectionViewModels); } }
        public virtual object FooterViewModel { get => _footerViewModel; set { _footerViewModel = value; RaisePropertyChanged(() => FooterViewModel); } }
    }
}
