/*
 * A language row: setting Language notifies and copies its Description into PrimaryText, which the
 * base menu option shows, and IsSelected marks the chosen row.
 */
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.Core.ViewModels.Base;

namespace PrilaVik.Mobile.Core.ViewModels.Settings
{
    /// <summary>
    /// A row of the languages list; the language's Description is its text.
    /// </summary>
    public class LanguageCellViewModel : DefaultMenuOptionViewModel
    {
        private Language language;
        public Language Language
        {
            get => language;
            set
            {
                language = value;
                RaisePropertyChanged(() => Language);
                // A null language sets PrimaryText to null instead of throwing.
                PrimaryText = language?.Description;
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }
    }
}
