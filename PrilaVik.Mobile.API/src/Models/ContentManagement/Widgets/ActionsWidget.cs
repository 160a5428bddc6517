using System.Collections.Generic;

namespace PrilaVik.Mobile.API.Models.ContentManagement.Widgets
{
    /// <summary>
    /// A menu of actions, each opening a screen when tapped. In the layout:
    /// { "id": "menu", "type": "Actions", "actions": [
    ///     { "title": "Vouchers", "icon": "card_icon.svg", "type": "Navigate", "target": "CardViewModel" },
    ///     { "title": "Sign out", "icon": "signout_icon.svg", "type": "SignOut" } ] }
    /// </summary>
    public class ActionsWidget : Widget
    {
        public List<WidgetAction> Actions { get; set; }
    }
}
