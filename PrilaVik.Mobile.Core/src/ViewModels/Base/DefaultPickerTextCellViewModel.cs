/*
 * Picker cell state: displayed text, a hint, the selectable values and their descriptions, the
 * chosen value, and validation status. Choosing a value through SelectedValue marks the cell valid
 * and raises OnValueSelected with it, while ValidateRequiredValue only ever marks the cell
 * invalid, and only when nothing is selected. Value is the displayed text; setting it does not
 * change SelectedValue, nor the other way round.
 */
using System;
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class DefaultPickerTextCellViewModel : DefaultActionCellViewModel
    {
        bool isHalfScreen;
        string value;
        string errorMessage;
        MvxObservableCollection<object> availableValues;
        MvxObservableCollection<string> availableValueDescriptions;
        object selectedValue;
        /// <summary>
        /// Starts true, so an untouched picker reads as valid until ValidateRequiredValue finds no
        /// selection.
        /// </summary>
        bool isValid = true;

        public string Hint { get; set; }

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

        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
                RaisePropertyChanged(() => Value);
            }
        }

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
            }
        }

        public bool IsValid
        {
            get
            {
                return isValid;
            }
            set
            {
                isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        /// <summary>
        /// Holds arbitrary objects and is skipped by Json.NET, while the string descriptions below
        /// are serialized.
        /// </summary>
        [JsonIgnore]
        public MvxObservableCollection<object> AvailableValues
        {
            get
            {
                return availableValues;
            }
            set
            {
                availableValues = value;
                RaisePropertyChanged(() => AvailableValues);
            }
        }

        public MvxObservableCollection<string> AvailableValueDescriptions
        {
            get
            {
                return availableValueDescriptions;
            }
            set
            {
                availableValueDescriptions = value;
                RaisePropertyChanged(() => AvailableValueDescriptions);
            }
        }

        /// <summary>
        /// With a selection present nothing changes, so an earlier error remains until
        /// SelectedValue or IsValid is set again; with SelectedValue null it sets the message and
        /// IsValid false.
        /// </summary>
        public void ValidateRequiredValue(string requiredValueErrorMessage)
        {
            if (SelectedValue == null)
            {
                ErrorMessage = requiredValueErrorMessage;
                IsValid = false;
            }
        }

        public event EventHandler<object> OnValueSelected;

        [JsonIgnore]
        public object SelectedValue
        {
            get
            {
                return selectedValue;
            }
            set
            {
                selectedValue = value;
                RaisePropertyChanged(() => SelectedValue);
                // Even assigning null sets IsValid true; handlers run after the notifications, so
                // they see the updated state.
                IsValid = true;
                OnValueSelected?.Invoke(this, value);
            }
        }
    }
}
