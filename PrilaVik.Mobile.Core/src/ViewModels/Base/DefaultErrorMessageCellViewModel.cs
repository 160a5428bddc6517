/*
 * Bindable state for a row that shows an error: message text, an image path, and tint and
 * background colours. The colours are System.Drawing.Color values, whose default is the empty
 * colour with alpha and all components zero until assigned. Each setter stores its value and
 * raises a change notification for its own property.
 */
using System.Drawing;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class DefaultErrorMessageCellViewModel : BaseCellViewModel
    {
        string errorMessage;
        string imagePath;
        Color tintColor;
        Color backgroundColor;

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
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

        public Color TintColor
        {
            get
            {
                return tintColor;
            }
            set
            {
                tintColor = value;
                RaisePropertyChanged(() => TintColor);
            }
        }

        public Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
                RaisePropertyChanged(() => BackgroundColor);
            }
        }
    }
}
