/*
 * Extends the base cell with bindable flags for whether the row has an action and an underline,
 * plus an ActionLink command to run it.
 */
using System.Windows.Input;
using Newtonsoft.Json;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class DefaultActionCellViewModel : BaseCellViewModel
    {
        bool hasAction;
        bool hasUnderLine;

        public bool HasAction
        {
            get
            {
                return hasAction;
            }
            set
            {
                hasAction = value;
                RaisePropertyChanged(() => HasAction);
            }
        }

        public bool HasUnderLine
        {
            get
            {
                return hasUnderLine;
            }
            set
            {
                hasUnderLine = value;
                RaisePropertyChanged(() => HasUnderLine);
            }
        }

        /// <summary>
        /// Json.NET skips this command when the cell is serialized; the two flags are still
        /// written.
        /// </summary>
        [JsonIgnore]
        public ICommand ActionLink { get; set; }
    }
}
