/*
 * Backs a footer with save and change-password buttons. The commands are assigned by the owner.
 * Each title falls back to localized text when it is null or empty, caching that string until a
 * new value is set.
 */
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using MvvmCross.ViewModels;
using System.Windows.Input;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class CustomerFooterViewModel : MvxViewModel
    {        
        /// <summary>
        /// These are plain auto-properties, so assigning them raises no property change and they
        /// should be set before binding.
        /// </summary>
        public ICommand SaveCommand { get; set; }
        public ICommand ChangePasswordCommand { get; set; }

        private string saveTitle;
        public string SaveTitle
        {
            get
            {
                // Setting an empty string clears any custom text, and the next read loads the
                // localized text again.
                if (string.IsNullOrEmpty(saveTitle))
                {
                    saveTitle = LocalizationConstants.Keyword.Save.Localized();
                }
                return saveTitle;
            }
            set
            {
                saveTitle = value;
                RaisePropertyChanged(() => this.SaveTitle);
            }
        }

        private string changePasswordTitle;
        public string ChangePasswordTitle
        {
            get
            {
                if (string.IsNullOrEmpty(changePasswordTitle))
                {
                    changePasswordTitle = LocalizationConstants.Keyword.ChangePassword.Localized();
                }
                return changePasswordTitle;
            }
            set
            {
                changePasswordTitle = value;
                RaisePropertyChanged(() => this.ChangePasswordTitle);
            }
        }
    }
}
