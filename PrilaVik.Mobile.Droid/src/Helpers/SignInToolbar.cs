/*
 * Extends the default title bar with a cancel button whose text and visibility the sign-in screens
 * set.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace PrilaVik.Mobile.Droid.Helpers
{
    /// <summary>
    /// The title bar of the sign-in screens, with a cancel button after the title.
    /// </summary>
    public class SignInToolbar : DefaultToolbar
    {
        public readonly Button cancelButton;

        public SignInToolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Hidden until HasCancelButton turns it on, and added after the base's views, so it
            // sits at the end of the row.
            cancelButton = new Button(context) { Visibility = ViewStates.Gone };
            AddView(cancelButton);
        }

        /// <summary>
        /// Another name for TitleText; both change the same title view.
        /// </summary>
        public string ToolBarTitle
        {
            get => TitleText;
            set => TitleText = value;
        }

        public string CancelButtonTitle
        {
            get => cancelButton.Text;
            set => cancelButton.Text = value;
        }

        public bool HasCancelButton
        {
            set => cancelButton.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
