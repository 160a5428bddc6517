/*
 * Holds the state a navigation header binds to: a title, a back-button flag, and a title plus
 * async command for each of a left and a right button. Every setter stores the new value and then
 * raises a change notification for that property, so bound views refresh whenever any of them is
 * reassigned, even to the same value.
 */
using System.Diagnostics.CodeAnalysis;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
	public class BaseNavigationHeaderViewModel : MvxViewModel
	{
        string title;
        bool hasBackButton;
        string leftButtonTitle;
        /// <summary>
        /// Both commands stay null until a caller assigns them; this class never creates one.
        /// </summary>
        MvxAsyncCommand leftButtonCommand;
		string rightButtonTitle;
        MvxAsyncCommand rightButtonCommand;

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
				RaisePropertyChanged(() => Title);
			}
		}

		public bool HasBackButton
		{
			get
			{
				return hasBackButton;
			}
			set
			{
				hasBackButton = value;
				RaisePropertyChanged(() => HasBackButton);
			}
		}

		public string LeftButtonTitle
		{
			get
			{
				return leftButtonTitle;
			}
			set
			{
				leftButtonTitle = value;
				RaisePropertyChanged(() => LeftButtonTitle);
			}
		}

		public MvxAsyncCommand LeftButtonCommand
		{
			get
			{
				return leftButtonCommand;
			}
			set
			{
				leftButtonCommand = value;
				RaisePropertyChanged(() => LeftButtonCommand);
			}
		}

		public string RightButtonTitle
		{
			get
			{
				return rightButtonTitle;
			}
			set
			{
				rightButtonTitle = value;
				RaisePropertyChanged(() => RightButtonTitle);
			}
		}

		public MvxAsyncCommand RightButtonCommand
		{
			get
			{
				return rightButtonCommand;
			}
			set
			{
				rightButtonCommand = value;
				RaisePropertyChanged(() => RightButtonCommand);
			}
		}
	}
}
