/*
 * Lets services ask whether the device currently has a network connection.
 */
namespace PrilaVik.Mobile.API.Services.Interfaces
{
    public interface INetworkService
    {
        bool IsOnline();
    }
}
