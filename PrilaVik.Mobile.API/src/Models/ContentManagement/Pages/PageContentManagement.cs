using System.Collections.Generic;
using PrilaVik.Mobile.API.Models.ContentManagement.Widgets;

namespace PrilaVik.Mobile.API.Models.ContentManagement.Pages
{
    /// <summary>
    /// A page layout, as home.json and account.json hold it. Property names match without regard
    /// to case and enum values are given by name:
    /// { "pageInformation": { "title": "Home", "type": "Home" },
    ///   "widgets": [ { "id": "menu", "type": "Actions", "actions": [ ... ] } ] }
    /// A widget's "type" (a PageWidgetType) picks its class; see ActionsWidget for the actions.
    /// </summary>
    public class PageContentManagement
    {
        public PageInformation PageInformation { get; set; }

        /// <summary>
        /// A widget with no "type" is read as null.
        /// </summary>
        public List<Widget> Widgets { get; set; }
    }
}
