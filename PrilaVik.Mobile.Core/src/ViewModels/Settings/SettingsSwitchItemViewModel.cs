/*
 * A settings menu row that adds an on/off IsEnabled flag, raising a change notification whenever
 * the value is assigned.
 */
using PrilaVik.Mobile.Core.ViewModels.Base;

namespace PrilaVik.Mobile.Core.ViewModels.Settings
{
    public class SettingsSwitchItemViewModel : DefaultMenuOptionViewModel
    {
        private bool isEnabled;

        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }
    }
}
