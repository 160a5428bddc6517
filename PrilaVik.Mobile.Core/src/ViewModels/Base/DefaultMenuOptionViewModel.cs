/*
 * Bindable state for one menu entry: primary and subtitle text, a row height, an image with tint
 * colour, a command to run on tap, and flags for top and bottom dividers and a disclosure
 * indicator. Unlike the cell classes it derives straight from MvxViewModel and keeps the command
 * as a notifying property, so swapping ActionLink after binding reaches the view. Every setter
 * raises a change notification naming its own property, even when the value is unchanged.
 */
using System.Drawing;
using System.Windows.Input;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class DefaultMenuOptionViewModel : MvxViewModel
    {
        string primaryText;
        string subtitleText;
        /// <summary>
        /// No unit or range check here; stays zero until assigned.
        /// </summary>
        int height;
        string imagePath;
        /// <summary>
        /// Defaults to the empty System.Drawing.Color, all components zero, until a tint is set.
        /// </summary>
        Color imageTintColor;
        ICommand actionLink;
        bool shouldShowTopDivider;
        bool shouldShowBottomDivider;
        bool shouldPresentDiscloseIndicator;

        public string PrimaryText
        {
            get
            {
                return primaryText;
            }
            set
            {
                primaryText = value;
                RaisePropertyChanged(() => PrimaryText);
            }
        }

        public string SubtitleText
        {
            get
            {
                return subtitleText;
            }
            set
            {
                subtitleText = value;
                RaisePropertyChanged(() => SubtitleText);
            }
        }

        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
                RaisePropertyChanged(() => Height);
            }
        }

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

        public Color ImageTintColor
        {
            get
            {
                return imageTintColor;
            }
            set
            {
                imageTintColor = value;
                RaisePropertyChanged(() => ImageTintColor);
            }
        }

        /// <summary>
        /// Reassigning the command notifies bound views, so a control bound to it picks up the new
        /// command.
        /// </summary>
        public ICommand ActionLink
        {
            get
            {
                return actionLink;
            }
            set
            {
                actionLink = value;
                RaisePropertyChanged(() => ActionLink);
            }
        }

        public bool ShouldShowTopDivider
        {
            get
            {
                return shouldShowTopDivider;
            }
            set
            {
                shouldShowTopDivider = value;
                RaisePropertyChanged(() => ShouldShowTopDivider);
            }
        }

        public bool ShouldShowBottomDivider
        {
            get
            {
                return shouldShowBottomDivider;
            }
            set
            {
                shouldShowBottomDivider = value;
                RaisePropertyChanged(() => ShouldShowBottomDivider);
            }
        }

        /// <summary>
        /// Backed by shouldPresentDiscloseIndicator; the notification carries the property name,
        /// which is what bindings observe.
        /// </summary>
        public bool ShouldPresentDisclosureIndicator
        {
            get
            {
                return shouldPresentDiscloseIndicator;
            }
            set
            {
                shouldPresentDiscloseIndicator = value;
                RaisePropertyChanged(() => ShouldPresentDisclosureIndicator);
            }
        }
    }
}
