using System.Threading.Tasks;

namespace PrilaVik.Mobile.API.Services.Interfaces
{
    public interface IAccessTokenService
    {
        /// <summary>
        /// Gets a new bearer token with the stored refresh token; true when one was stored.
        /// </summary>
        Task<bool> RefreshAsync();
    }
}
