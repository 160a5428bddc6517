/*
 * Cell view model that pairs a text cell with a picker text cell. Replacing either one raises a
 * change notification, so a bound view can rebind that part of the cell.
 */
namespace PrilaVik.Mobile.Core.ViewModels.Base
{
	public class TextPickerCellViewModel : BaseCellViewModel
	{
		private DefaultTextCellViewModel textViewModel;
		public DefaultTextCellViewModel TextViewModel
		{
			get
			{
				return textViewModel;
			}
			set
			{
				textViewModel = value;
				RaisePropertyChanged(() => TextViewModel);
			}
		}

		private DefaultPickerTextCellViewModel pickerTextCellViewModel;
		public DefaultPickerTextCellViewModel PickerTextCellViewModel
		{
			get
			{
				return pickerTextCellViewModel;
			}
			set
			{
				pickerTextCellViewModel = value;
				RaisePropertyChanged(() => PickerTextCellViewModel);
			}
		}
	}
}
