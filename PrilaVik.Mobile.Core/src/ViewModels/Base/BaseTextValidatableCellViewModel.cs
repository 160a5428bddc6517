/*
 * Text cell state that re-validates itself whenever its value, required prefix or length limit
 * changes. Validation asks the optional ITextValidator whether the text fits the limit, then, if
 * both text and prefix are non-empty, also requires the text to start with the prefix; with no
 * validator the cell is always valid. IsValid fires OnIsValidChanged only on an actual flip, while
 * a Value change also fires OnValueChanged before validating.
 */
using System;
using PrilaVik.Mobile.Core.Validators;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
	public class BaseTextValidatableCellViewModel : DefaultActionCellViewModel
	{
        string value;
        /// <summary>
        /// Starts true, so a new cell reads as valid and the first switch to false counts as a
        /// change.
        /// </summary>
        bool isValid = true;

        public ITextValidator Validator;

        public Action OnValueChanged { get; set; }

        string prefix;
        int charactersLimit;
        string errorMessage;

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
                OnValueChanged?.Invoke();
                // Runs after OnValueChanged, so a listener reading IsValid there still sees the
                // result for the previous text.
                ValidateValue();
			}
        }

		public string Prefix
		{
			get
			{
                return prefix;
			}
			set
			{
                prefix = value;
                ValidateValue();
                RaisePropertyChanged(() => Prefix);
			}
        }

		public int CharactersLimit
        {
            get
            {
                return charactersLimit;
            }
            set
            {
                charactersLimit = value;
                ValidateValue();
                RaisePropertyChanged(() => CharactersLimit);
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
                bool isEquals = value == isValid;

				isValid = value;

                if(!isEquals)
                {
                    OnIsValidChanged?.Invoke();
                }
				RaisePropertyChanged(() => IsValid);
			}
		}

        public Action OnIsValidChanged { get; set; }

		public string DefaultErrorMessage { get; set; }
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

        /// <summary>
        /// Overwrites ErrorMessage unconditionally, then marks the cell invalid only when Value is
        /// null or empty; a later ValidateValue resets IsValid, and also ErrorMessage when a
        /// Validator is set.
        /// </summary>
        public void ValidateRequiredValue(string requiredValueErrorMessage)
        {
            ErrorMessage = requiredValueErrorMessage;
            IsValid = !string.IsNullOrEmpty(Value);
        }

        public void ValidateValue()
        {
            if (Validator != null)
            {
                var validCharacters = Validator.IsValid(Value, CharactersLimit);

                if (!string.IsNullOrEmpty(Value) && !string.IsNullOrEmpty(Prefix))
                {
                    // Non-short-circuit AND with a current-culture prefix check; e.g. validator
                    // true, text "12" and prefix "7" give false.
                    validCharacters = validCharacters & Value.StartsWith(prefix, StringComparison.CurrentCulture);
                }

                ErrorMessage = DefaultErrorMessage;
                IsValid = validCharacters;
                return;
            }

            IsValid = true;
        }
	}
}
