/*
 * A flat list cell carrying a group title, any nested view model and a footer flag.
 */
namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class FlatListCellViewModel : BaseCellViewModel
    {
        public string GroupTitle { get; set; }
        public object ViewModel { get; set; }
        public bool IsFooter { get; set; }
    }
}
