/*
 * Holds a home header's bindable title, subtitle and avatar image as strings. Each setter stores
 * its value and raises a property change so bound views refresh. The owner fills them in, and
 * nothing here loads or checks them.
 */
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Utils;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core
{
	public class HomeHeaderViewModel : MvxViewModel
    {
		private string homeTitle;
		public string HomeTitle
		{
			get { return homeTitle; }
			set
			{
				homeTitle = value;
				RaisePropertyChanged(() => HomeTitle);
			}
		}

		private string homeSubTitle;
		public string HomeSubTitle
		{
			get { return homeSubTitle; }
			set
			{
				homeSubTitle = value;
				RaisePropertyChanged(() => HomeSubTitle);
			}
		}

		private string avatarImage;
		public string AvatarImage
		{
			get { return avatarImage; }
			set
			{
				avatarImage = value;
				RaisePropertyChanged(() => AvatarImage);
			}
		}
	}
}
