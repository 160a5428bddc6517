/*
 * Cell view model for a text row, with bindable text and a flag asking for extra top padding; each
 * setter raises a change notification.
 */
namespace PrilaVik.Mobile.Core.ViewModels.Base
{
	public class SimpleTextCellViewModel : BaseCellViewModel
	{
		private bool shouldAddTopPadding;
		public bool ShouldAddTopPadding
		{
			get
			{
				return shouldAddTopPadding;
			}
			set
			{
				shouldAddTopPadding = value;
				RaisePropertyChanged(() => ShouldAddTopPadding);
			}
		}

		private string text;
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
				RaisePropertyChanged(() => Text);
			}
		}
	}
}
