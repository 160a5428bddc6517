/*
 * Gives the sign-in selection context, app launch or account; the values start at one, so zero is
 * neither.
 */
namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public enum SignInSelectionMode
    {
        AppLaunch = 1,
        Account = 2
    }
}
