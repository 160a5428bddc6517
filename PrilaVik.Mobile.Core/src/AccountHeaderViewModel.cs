/*
 * Holds the bindable state of an account header. It covers the signed-out look (sign-in button
 * text and info text) and the signed-in look (greeting, subtitle and image), and IsAuthenticated
 * is the flag a view can bind to choose between them. Each setter stores the value and raises a
 * property change, so bound views update at once. No comparison, validation or loading is done
 * here.
 */
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core
{
	public class AccountHeaderViewModel : MvxViewModel
	{
		private string accountTitle;
		public string AccountTitle
		{
			get { return accountTitle; }
			set
			{
				accountTitle = value;
				RaisePropertyChanged(() => AccountTitle);
			}
		}

		private string signInButtonText;
		public string SignInButtonText
		{
			get { return signInButtonText; }
			set
			{
				signInButtonText = value;
				RaisePropertyChanged(() => SignInButtonText);
			}
		}

		private string notSignedInfoText;
		public string NotSignedInfoText
		{
			get { return notSignedInfoText; }
			set
			{
				notSignedInfoText = value;
				RaisePropertyChanged(() => NotSignedInfoText);
			}
		}

		private string greetingText;
		public string GreetingText
		{
			get { return greetingText; }
			set
			{
				greetingText = value;
				RaisePropertyChanged(() => GreetingText);
			}
		}

		private string subtitleText;
		public string SubtitleText
		{
			get { return subtitleText; }
			set
			{
				subtitleText = value;
				RaisePropertyChanged(() => SubtitleText);
			}
		}

		private string signedInImage;
		public string SignedInImage
		{
			get { return signedInImage; }
			set
			{
				signedInImage = value;
				RaisePropertyChanged(() => SignedInImage);
			}
		}

		private bool isAuthenticated;
		public bool IsAuthenticated
		{
			get { return isAuthenticated; }
			set
			{
				isAuthenticated = value;
				RaisePropertyChanged(() => IsAuthenticated);
			}
		}

		/// <summary>
		/// An async command, so a sign-in action assigned here can await work. It is replaced as a
		/// whole, and bindings pick up the new instance through the change notification.
		/// </summary>
		private MvxAsyncCommand signInCommand;
		public MvxAsyncCommand SignInCommand
		{
			get { return signInCommand; }
			set
			{
				signInCommand = value;
				RaisePropertyChanged(() => SignInCommand);
			}
		}
	}
}
