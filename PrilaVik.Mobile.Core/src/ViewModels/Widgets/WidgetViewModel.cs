using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Widgets
{
    /// <summary>
    /// Base for the view model of one widget of a dynamic page.
    /// </summary>
    public class WidgetViewModel : MvxViewModel
    {
        /// <summary>
        /// Set by the page on every load; true when the widget should reload its content.
        /// </summary>
        public bool ShouldForceLoadData { get; set; }
    }
}
