/*
 * Groups cell view models under a title for sectioned lists, with Cells holding items of any type;
 * only IsTitleHighlighted raises change notifications, so reassigning GroupTitle, Cells or
 * HasFooter does not notify views.
 */
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class CellGroupViewModel : MvxViewModel
    {
        bool isTitleHighlighted;

        public string GroupTitle { get; set; }

        public MvxObservableCollection<object> Cells { get; set; }

        public bool HasFooter { get; set; }

        public bool IsTitleHighlighted
        {
            get
            {
                return isTitleHighlighted;
            }
            set
            {
                isTitleHighlighted = value;
                RaisePropertyChanged(() => IsTitleHighlighted);
            }
        }
    }
}
