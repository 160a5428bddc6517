/*
 * Models a two-choice radio cell. Each OptionViewModel carries a name, an id and a bindable
 * on-state. SwitchOption inverts both options together, and does nothing unless both are set, so
 * one stays on if exactly one started on.
 */
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
	public class OptionViewModel : MvxViewModel
	{
		private bool isOn;
		public bool IsOn
		{
			get
			{
				return isOn;
			}
			set
			{
				isOn = value;
				RaisePropertyChanged(() => IsOn);
			}
		}

		public string OptionName { get; set; }

		public int OptionId { get; set; }

		public OptionViewModel()
		{

		}
	}
	public class RadioOptionsCellViewModel : DefaultActionCellViewModel
	{
		public OptionViewModel FirstOption { get; set; }

		public OptionViewModel SecondOption { get; set; }

		public void SwitchOption()
		{
			if (FirstOption != null && SecondOption != null)
			{
				FirstOption.IsOn = !FirstOption.IsOn;
				SecondOption.IsOn = !SecondOption.IsOn;
			}
		}

	}
}
