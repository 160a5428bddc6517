/*
 * Lists the content areas whose pages the content configuration service loads: home, notification
 * or account.
 */
namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public enum ContentType
    {
        Home,
        Notification,
        Account
    }
}
