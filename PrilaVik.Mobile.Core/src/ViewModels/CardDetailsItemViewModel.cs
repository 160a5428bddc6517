/*
 * Holds the two display strings for one card detail cell, a name line and a barcode text, and
 * raises a property change on each set so the bound cell redraws.
 */
using PrilaVik.Mobile.API.Models;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels
{
	public class CardDetailsItemViewModel : MvxViewModel
	{
		private string nameDisplay;
		public string NameDisplay
		{
			get { return nameDisplay; }
			set
			{
				nameDisplay = value;
				RaisePropertyChanged(() => NameDisplay);
			}
		}

		private string barcodeDisplay;
		public string BarcodeDisplay
		{
			get { return barcodeDisplay; }
			set
			{
				barcodeDisplay = value;
				RaisePropertyChanged(() => BarcodeDisplay);
			}
		}
	}
}
