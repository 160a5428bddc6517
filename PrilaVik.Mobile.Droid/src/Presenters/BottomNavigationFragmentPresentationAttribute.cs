using System;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace PrilaVik.Mobile.Droid.Presenters
{
    /// <summary>
    /// Shows a fragment as the page of a bottom tab of its host activity; TabActionId is the
    /// tab's menu item.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BottomNavigationFragmentPresentationAttribute : MvxFragmentPresentationAttribute
    {
        public int TabActionId { get; set; }
    }
}
