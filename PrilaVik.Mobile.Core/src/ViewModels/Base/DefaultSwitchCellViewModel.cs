/*
 * Switch row state with a title, an on/off IsEnabled flag and a title-highlight flag. Every
 * IsEnabled set raises the property notification and then OnSwitchValueChanged with the new value,
 * even when it is unchanged, so handlers can receive repeated values.
 */
using System;
using Newtonsoft.Json;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class DefaultSwitchCellViewModel : BaseCellViewModel
    {
        bool isEnabled;
        bool isTitleHighlighted;

        public event EventHandler<bool> OnSwitchValueChanged;

        public string Title { get; set; }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
                
                RaisePropertyChanged(() => IsEnabled);
                OnSwitchValueChanged?.Invoke(this, value);
            }
        }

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
