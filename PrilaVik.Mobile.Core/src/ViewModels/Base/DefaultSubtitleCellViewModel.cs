/*
 * Validatable text cell with an added plain Title that raises no change notification.
 */
using Newtonsoft.Json;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class DefaultSubtitleCellViewModel : BaseTextValidatableCellViewModel
    {
        public string Title { get; set; }
    }
}
