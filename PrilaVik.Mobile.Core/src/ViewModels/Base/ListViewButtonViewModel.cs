/*
 * A list cell describing one button: its command, its title and whether it is enabled.
 */
using MvvmCross.Commands;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class ListViewButtonViewModel : BaseCellViewModel
    {
        public MvxCommand ButtonCommand { get; set; }
        public string Title { get; set; }
        public bool IsEnabled { get; set; }
    }
}
