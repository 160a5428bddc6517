/*
 * Holds the bindable state of an account footer: a text, a command and an availability flag for a
 * privacy policy entry, the same three for a terms of use entry, plus a version text and a tap
 * command. It has no logic of its own. Whoever owns it fills in the texts and assigns the
 * commands. Every setter stores the value and raises a property change so bound views refresh, and
 * it does so even when the new value equals the old one.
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
	public class AccountFooterViewModel : MvxViewModel
	{
		private string privacyPolicyText;
		private MvxCommand privacyPolicyCommand;
		private bool isPrivacyPolicyAvailable;

		private string termsOfUseText;
		private MvxCommand termsOfUseCommand;
		private bool isTermsOfUseAvailable;

		private string appVersionText;
		private MvxCommand versionTappedCommand;


		public string PrivacyPolicyText
		{
			get { return privacyPolicyText; }
			set
			{
				privacyPolicyText = value;
				RaisePropertyChanged(() => PrivacyPolicyText);
			}
		}
		/// <summary>
		/// The command is a settable property and is not built here, so a view bound to it picks up
		/// a replacement command through the change notification.
		/// </summary>
		public MvxCommand PrivacyPolicyCommand
		{
			get { return privacyPolicyCommand; }
			set
			{
				privacyPolicyCommand = value;
				RaisePropertyChanged(() => PrivacyPolicyCommand);
			}
		}
		public bool IsPrivacyPolicyAvailable
		{
			get { return isPrivacyPolicyAvailable; }
			set
			{
				isPrivacyPolicyAvailable = value;
				RaisePropertyChanged(() => IsPrivacyPolicyAvailable);
			}
		}


		public string TermsOfUseText
		{
			get { return termsOfUseText; }
			set
			{
				termsOfUseText = value;
				RaisePropertyChanged(() => TermsOfUseText);
			}
		}
		public MvxCommand TermsOfUseCommand
		{
			get { return termsOfUseCommand; }
			set
			{
				termsOfUseCommand = value;
				RaisePropertyChanged(() => TermsOfUseCommand);
			}
		}
		public bool IsTermsOfUseAvailable
		{
			get { return isTermsOfUseAvailable; }
			set
			{
				isTermsOfUseAvailable = value;
				RaisePropertyChanged(() => IsTermsOfUseAvailable);
			}
		}


		public string AppVersionText
		{
			get { return appVersionText; }
			set
			{
				appVersionText = value;
				RaisePropertyChanged(() => AppVersionText);
			}
		}
		public MvxCommand VersionTappedCommand
		{
			get { return versionTappedCommand; }
			set
			{
				versionTappedCommand = value;
				RaisePropertyChanged(() => VersionTappedCommand);
			}
		}
	}
}
