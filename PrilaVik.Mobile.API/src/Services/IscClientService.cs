#region Using directives

using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;

#endregion

namespace PrilaVik.Mobile.API.Services
{
    /// <summary>
    /// Sends the services' requests to the server named by Host, with the stored bearer token.
    /// Host may hold a host name with or without a port ("example.com", "127.0.0.1:5080") or a whole
    /// address ("http://127.0.0.1:5080"); without a scheme, http is used. AuthenticationDomain and
    /// VerifyServiceDomain are kept for the callers; every request goes to Host.
    /// </summary>
    public class IscClientService : IClientService
    {
        private const string BearerTokenKey = "bearerToken";
        private const string RefreshTokenKey = "refreshToken";

        private readonly HttpClient httpClient = new HttpClient();
        private readonly ISecureStorageService secureStorageService;

        public IscClientService(ISecureStorageService secureStorageService)
        {
            this.secureStorageService = secureStorageService;
        }

        public string Host { get; set; }

        public string AuthenticationDomain { get; set; }

        public string VerifyServiceDomain { get; set; }

        public Uri Url => string.IsNullOrEmpty(Host) ? null : new Uri((Host.Contains("://") ? Host : "http://" + Host).TrimEnd('/') + "/");

        /// <summary>
        /// Keeps the session's tokens in secure storage; a null session removes them.
        /// </summary>
        public void StoreSessionState(Session session)
        {
            this.secureStorageService.Save(BearerTokenKey, session?.BearerToken);
            this.secureStorageService.Save(RefreshTokenKey, session?.RefreshToken);
        }

        public Session LoadSessionState()
        {
            return new Session
            {
                BearerToken = this.secureStorageService.Load(BearerTokenKey),
                RefreshToken = this.secureStorageService.Load(RefreshTokenKey)
            };
        }

        public Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, object content = null)
        {
            var request = new HttpRequestMessage(method, new Uri(Url, path));
            var bearerToken = this.secureStorageService.Load(BearerTokenKey);
            if (!string.IsNullOrEmpty(bearerToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);
            }

            if (content != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json");
            }

            return this.httpClient.SendAsync(request);
        }
    }
}
