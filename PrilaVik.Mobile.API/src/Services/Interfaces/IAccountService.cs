/*
 * Declares an account service contract that has no members.
 */
namespace PrilaVik.Mobile.API.Services.Interfaces
{
    public interface IAccountService
    {
    }
}
