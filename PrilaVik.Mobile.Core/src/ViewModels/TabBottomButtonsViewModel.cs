/*
 * Holds three bottom-tab commands that are assigned from outside, and three titles that fall back
 * to localized defaults when unset. Each title getter substitutes its default on read when the
 * stored value is null or empty. It then keeps that default in the field without raising a change
 * notification.
 */
using MvvmCross.ViewModels;
using PrilaVik.Mobile.Core.Services.Constants;
using System.Windows.Input;
using PrilaVik.Mobile.Core.Services;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class TabBottomButtonsViewModel : MvxViewModel
    {
        /// <summary>
        /// The commands stay null until the owner assigns them, and these auto-properties raise no
        /// change notification, so a later assignment is not announced to an already bound view.
        /// </summary>
        public ICommand FirstCommand { get; set; }
        public ICommand SecondCommand { get; set; }
        public ICommand ThirdCommand { get; set; }

        private string firstTitle;
        public string FirstTitle
        {
            get
            {
                // Example: after FirstTitle = "", the next read returns the localized Service
                // keyword and keeps it; only the setter notifies, so a binding refreshes on
                // assignment but not on this fallback.
                if (string.IsNullOrEmpty(firstTitle))
                {
                    firstTitle = LocalizationConstants.Keyword.Service.Localized();
                }

                return firstTitle;
            }

            set
            {
                firstTitle = value;
                RaisePropertyChanged(() => FirstTitle);
            }
        }

        private string secondTitle;
        public string SecondTitle
        {
            get
            {
                if (string.IsNullOrEmpty(secondTitle))
                {
                    secondTitle = LocalizationConstants.Keyword.Showroom.Localized();
                }

                return secondTitle;
            }

            set
            {
                secondTitle = value;
                RaisePropertyChanged(() => SecondTitle);
            }
        }

        private string thirdTitle;
        public string ThirdTitle
        {
            get
            {
                if (string.IsNullOrEmpty(thirdTitle))
                {
                    thirdTitle = LocalizationConstants.Keyword.Promotion.Localized();
                }

                return thirdTitle;
            }

            set
            {
                thirdTitle = value;
                RaisePropertyChanged(() => ThirdTitle);
            }
        }
    }
}
