namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    /// <summary>
    /// Base 3 line cell representing 3 basic pieces of information in title, subtitle and extra text fields. 
    /// This is used to merge multiple cells into a single cell and for <see cref="ErrorLoadingViewModel"/> items.
    /// </summary>
    public class ThreeLinesCellViewModel : DefaultActionCellViewModel
    {
        /// <summary>
        /// Backing fields for the bound lines; each stays null until its property is first set.
        /// </summary>
        private string firstLineValue;
        private string secondLineValue;
        private string thirdLineValue;
        private string errorLineValue;
        
        /// <summary>
        /// Gets or sets the first line value.
        /// </summary>
        public string FirstLineValue
        {
            get
            {
                return this.firstLineValue;
            }

            set
            {
                this.firstLineValue = value;
                // Raised on every assignment, even when the new value equals the old one, so bound
                // views refresh each time.
                this.RaisePropertyChanged(() => this.FirstLineValue);
            }
        }

        /// <summary>
        /// Gets or sets the second line value.
        /// </summary>
        public string SecondLineValue
        {
            get
            {
                return this.secondLineValue;
            }

            set
            {
                this.secondLineValue = value;
                this.RaisePropertyChanged(() => this.SecondLineValue);
            }
        }

        /// <summary>
        /// Gets or sets the third line value.
        /// </summary>
        public string ThirdLineValue
        {
            get
            {
                return this.thirdLineValue;
            }

            set
            {
                this.thirdLineValue = value;
                this.RaisePropertyChanged(() => this.ThirdLineValue);
            }
        }

        /// <summary>
        /// Gets or sets the error text value.  This is used only for error-state cells
        /// </summary>
        public string ErrorLineValue
        {
            get
            {
                return this.errorLineValue;
            }

            set
            {
                // Setting the error line leaves the three normal lines unchanged.
                this.errorLineValue = value;
                this.RaisePropertyChanged(() => this.ErrorLineValue);
            }
        }
    }
}
