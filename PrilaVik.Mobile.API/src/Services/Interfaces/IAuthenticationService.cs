using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models;

namespace PrilaVik.Mobile.API.Services.Interfaces
{
    public interface IAuthenticationService
    {
        Task<bool> IsAuthenticatedAsync();

        /// <summary>
        /// Signs in with a mobile number or e-mail address; null when the pair is wrong or the
        /// server fails.
        /// </summary>
        Task<Session> LoginAsync(string userName, string password);

        /// <summary>
        /// Signs out and publishes UserSignedOutMessage with isRefreshTokenExpired.
        /// </summary>
        Task LogoutAsync(bool isRefreshTokenExpired);
    }
}
