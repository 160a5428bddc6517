using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace PrilaVik.Mobile.Droid.Helpers
{
    /// <summary>
    /// The title bar of a screen: a back button that goes back, the title, and the overflow
    /// button that BaseFragment finds by its id and wires to the overflow menu.
    /// </summary>
    public class DefaultToolbar : LinearLayout
    {
        private readonly ImageButton backButton;
        private readonly TextView titleTextView;
        private readonly ImageButton overflowMenuButton;

        public DefaultToolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            backButton = new ImageButton(context) { Visibility = ViewStates.Gone };
            backButton.Click += (sender, e) => ((Activity)context).OnBackPressed();
            titleTextView = new TextView(context) { Id = Resource.Id.textViewToolbarTitle };
            overflowMenuButton = new ImageButton(context) { Id = Resource.Id.overflowMenuButton, Visibility = ViewStates.Gone };

            AddView(backButton);
            AddView(titleTextView);
            AddView(overflowMenuButton);
        }

        public string TitleText
        {
            get => titleTextView.Text;
            set => titleTextView.Text = value;
        }

        public bool HasBackButton
        {
            set => backButton.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }

        public bool HasOverflowMenu
        {
            get => overflowMenuButton.Visibility == ViewStates.Visible;
            set => overflowMenuButton.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Whether the list or grid choice is offered; no screen offers it yet.
        /// </summary>
        public bool HasListOptions { get; set; }

        /// <summary>
        /// Tints the buttons.
        /// </summary>
        public Color PrimaryColor
        {
            set
            {
                backButton.SetColorFilter(value);
                overflowMenuButton.SetColorFilter(value);
            }
        }

        public void SetTitleTextColor(Color color)
        {
            titleTextView.SetTextColor(color);
        }
    }
}
