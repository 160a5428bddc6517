using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models;

namespace PrilaVik.Mobile.API.Services.Interfaces
{
    public interface ISessionService
    {
        Task<Session> ResetPassword(string userName);

        /// <summary>
        /// Clears every cache; a failure is thrown to the caller.
        /// </summary>
        void ClearCache();
    }
}
