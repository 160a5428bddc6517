namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    /// <summary>
    /// Base 3 line cell representing 3 basic pieces of information in title, subtitle and extra text fields. 
    /// This is used to merge multiple cells into a single cell and for <see cref="ErrorLoadingViewModel"/> items.
    /// </summary>
    public class ThreeLinesSubtitleCellViewModel : BaseCellViewModel
    {
        /// <summary>
        /// Holds two child cell models so one list row can show a subtitle cell and a three-line
        /// cell together.
        /// </summary>
        private DefaultSubtitleCellViewModel subtitleViewModel;
        private ThreeLinesCellViewModel threeLinesViewModel;

        /// <summary>
        /// Gets or sets subtitle view model
        /// </summary>
        public DefaultSubtitleCellViewModel SubtitleViewModel
        {
            get
            {
                return this.subtitleViewModel;
            }

            set
            {
                this.subtitleViewModel = value;
                // Raised only when the child reference is replaced. Changes to a child's own lines
                // are raised by that child.
                this.RaisePropertyChanged(() => this.SubtitleViewModel);
            }
        }

        /// <summary>
        /// Gets or sets the three lines view model.
        /// </summary>
        public ThreeLinesCellViewModel ThreeLinesViewModel
        {
            get
            {
                return this.threeLinesViewModel;
            }

            set
            {
                this.threeLinesViewModel = value;
                this.RaisePropertyChanged(() => this.ThreeLinesViewModel);
            }
        }
    }
}
