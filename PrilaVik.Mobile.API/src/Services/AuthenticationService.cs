#region Using directives

using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.API.Services.Messages;

#endregion

namespace PrilaVik.Mobile.API.Services
{
    /// <summary>
    /// Signs the user in and out against the server and keeps the session's tokens through the
    /// client. Failures are sent to tracking; a failed sign-in comes back as null.
    /// </summary>
    public class AuthenticationService : ServiceBase, IAuthenticationService
    {
        private readonly IMvxMessenger messenger;

        public AuthenticationService(IClientService clientService,
                                     INetworkService networkService,
                                     ITrackingService trackingService,
                                     ICacheService cacheService,
                                     IMvxMessenger messenger) : base(clientService, networkService, trackingService, cacheService)
        {
            this.messenger = messenger;
        }

        /// <summary>
        /// The user name is a mobile number or an e-mail address. A wrong pair returns null without
        /// tracking.
        /// </summary>
        public async Task<Session> LoginAsync(string userName, string password)
        {
            try
            {
                var response = await this.Client.SendAsync(HttpMethod.Post, "api/auth/token", new { UserName = userName, Password = password });
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return null;
                }

                response.EnsureSuccessStatusCode();
                var session = this.DeserializeModel<Session>(await response.Content.ReadAsStringAsync());
                this.Client.StoreSessionState(session);
                return session;
            }
            catch (Exception ex)
            {
                this.TrackingService.TrackException(ex);
                return null;
            }
        }

        /// <summary>
        /// True while a bearer token is stored; an expired one is refreshed, or the user signed out,
        /// when a request is refused.
        /// </summary>
        public async Task<bool> IsAuthenticatedAsync()
        {
            return !string.IsNullOrEmpty(this.Client.LoadSessionState().BearerToken);
        }

        /// <summary>
        /// Ends the session on the server (unless its refresh token has expired), forgets the
        /// tokens and publishes UserSignedOutMessage.
        /// </summary>
        public async Task LogoutAsync(bool isRefreshTokenExpired)
        {
            try
            {
                var refreshToken = this.Client.LoadSessionState().RefreshToken;
                if (!isRefreshTokenExpired && !string.IsNullOrEmpty(refreshToken))
                {
                    (await this.Client.SendAsync(HttpMethod.Post, "api/auth/logout", new { RefreshToken = refreshToken })).EnsureSuccessStatusCode();
                }
            }
            catch (Exception ex)
            {
                this.TrackingService.TrackException(ex);
            }

            this.Client.StoreSessionState(null);
            this.messenger.Publish(new UserSignedOutMessage(this, isRefreshTokenExpired));
        }
    }
}
