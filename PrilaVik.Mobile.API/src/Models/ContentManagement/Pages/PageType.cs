/*
 * The kinds of page a layout names in its page information.
 */
namespace PrilaVik.Mobile.API.Models.ContentManagement.Pages
{
    public enum PageType
    {
        Home,
        Account
    }
}
