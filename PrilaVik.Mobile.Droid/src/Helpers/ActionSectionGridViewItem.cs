/*
 * Declares a LinearLayout subclass with no behaviour of its own, so it can be created from code or
 * XML.
 */
using Android.Content;
using Android.Widget;
using Android.Util;

namespace PrilaVik.Mobile.Droid.Helpers
{
    public class ActionSectionGridViewItem : LinearLayout
    {
        public ActionSectionGridViewItem(Context context) : base(context) { }
        /// <summary>
        /// Android layout inflation calls this attribute-set constructor when the view is declared
        /// in XML.
        /// </summary>
        public ActionSectionGridViewItem(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ActionSectionGridViewItem(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
    }
}
