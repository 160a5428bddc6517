/*
 * Cell view model holding an image path that raises a change notification whenever it is set.
 */
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
	public class SimpleImageCellViewModel : MvxViewModel
	{
		private string imagePath;

		public string ImagePath
		{
			get
			{
				return imagePath;
			}
			set
			{
				imagePath = value;
				RaisePropertyChanged(() => ImagePath);
			}
		}
	}
}
