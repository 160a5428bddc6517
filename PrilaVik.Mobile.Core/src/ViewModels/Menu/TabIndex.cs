/*
 * Lists the tabs the platform service can show by index: home, customer and account.
 */
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Menu
{
    public enum TabIndex
    {
        Home,
        Customer,
        Account
    }
}
