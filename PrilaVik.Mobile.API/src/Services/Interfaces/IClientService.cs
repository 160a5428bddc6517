using System;
using System.Net.Http;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models;

namespace PrilaVik.Mobile.API.Services.Interfaces
{
    /// <summary>
    /// The HTTP client the services call the back end through.
    /// </summary>
    public interface IClientService
    {
        /// <summary>
        /// The server's host name, such as "example.com", optionally with a port or a scheme.
        /// </summary>
        string Host { get; set; }

        string AuthenticationDomain { get; set; }

        string VerifyServiceDomain { get; set; }

        /// <summary>
        /// The server's base address, ending with "/".
        /// </summary>
        Uri Url { get; }

        void StoreSessionState(Session session);

        Session LoadSessionState();

        /// <summary>
        /// Sends a request for path (relative to Url) with the stored bearer token; content, when
        /// given, goes as JSON.
        /// </summary>
        Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, object content = null);
    }
}
