/*
 * Text input cell state layered on the validatable cell: keyboard type, hint, editability, layout
 * flags and focus. The constructor wires EditingWillEnd to run validation and then the
 * caller-supplied EditingDidEnd command with this cell as parameter, so ending an edit re-checks
 * the text before the downstream command runs. The password and text-view subclasses add no
 * members and differ only as types.
 */
using System.Windows.Input;
using MvvmCross.Commands;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class DefaultTextCellViewModel : BaseTextValidatableCellViewModel
    {
        KeyboardType keyboardType;
        string hint;
        bool isBorderHidden;
        bool isHalfScreen;
        bool isRightToLeft;
        bool isFocus;

        /// <summary>
        /// EditingDidEnd is set by the owner and may stay null; EditingWillEnd is created in the
        /// constructor but can be replaced, which drops the built-in validation.
        /// </summary>
        public ICommand EditingDidEnd { get; set; }
        public ICommand EditingWillEnd { get; set; }

        public DefaultTextCellViewModel()
        {
            EditingWillEnd = new MvxCommand(EditingEnd);
        }

        /// <summary>
        /// Starts true, unlike the other flags here, which default to false.
        /// </summary>
        bool isEditable = true;

        public KeyboardType KeyboardType
        {
            get => keyboardType;
            set
            {
                keyboardType = value;
                RaisePropertyChanged(() => KeyboardType);
            }
        }

        public bool IsEditable
        {
            get => isEditable;
            set
            {
                isEditable = value;
                RaisePropertyChanged(() => IsEditable);
            }
        }

        public string Hint
        {
            get => hint;

            set
            {
                hint = value;
                RaisePropertyChanged(() => Hint);
            }
        }

        /// <summary>
        /// Plain auto-property, so reassigning it raises no notification.
        /// </summary>
        public string InfoText { get; set; }

        void EditingEnd()
        {
            ValidateValue();
            // Null-conditional: with no EditingDidEnd the edit still validates; CanExecute is not
            // consulted before Execute.
            EditingDidEnd?.Execute(this);
        }

        public bool IsBorderHidden
        {
            get => isBorderHidden;
            set
            {
                isBorderHidden = value;
                RaisePropertyChanged(() => IsBorderHidden);
            }
        }

        public bool IsHalfScreen
        {
            get
            {
                return isHalfScreen;
            }
            set
            {
                isHalfScreen = value;
                RaisePropertyChanged(() => IsHalfScreen);
            }
        }

        public bool IsRightToLeft
        {
            get
            {
                return isRightToLeft;
            }
            set
            {
                isRightToLeft = value;
                RaisePropertyChanged(() => IsRightToLeft);
            }
        }

        public bool IsFocus
        {
            get{
                return isFocus;
            }
            set
            {
                isFocus = value;
                RaisePropertyChanged(() => IsFocus);
            }
        }
    }

    public class DefaultTextPasswordCellViewModel : DefaultTextCellViewModel
    {

    }

    public class DefaultTextViewCellViewModel : DefaultTextCellViewModel
    {
    }
}
