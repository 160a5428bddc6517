/*
 * Pairs two text cell view models in one row, holding references only, so validation and events
 * stay on each inner cell; swapping either raises a notification for that property.
 */
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
	public class DefaultTwoTextCellViewModel : BaseCellViewModel
	{
        DefaultTextCellViewModel firstTextViewModel;
        DefaultTextCellViewModel secondTextViewModel;

		public DefaultTextCellViewModel FirstTextViewModel
		{
			get
			{
				return firstTextViewModel;
			}
			set
			{
				firstTextViewModel = value;
				RaisePropertyChanged(() => FirstTextViewModel);
			}
        }

		public DefaultTextCellViewModel SecondTextViewModel
		{
			get
			{
				return secondTextViewModel;
			}
			set
			{
				secondTextViewModel = value;
				RaisePropertyChanged(() => SecondTextViewModel);
			}
		}
	}
}
