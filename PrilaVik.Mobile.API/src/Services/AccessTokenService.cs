#region Using directives

using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;

#endregion

namespace PrilaVik.Mobile.API.Services
{
    /// <summary>
    /// Gets a new bearer token with the stored refresh token. When the server refuses the refresh
    /// token, the user is signed out with IsRefreshTokenExpired set, which sends them to sign-in.
    /// </summary>
    public class AccessTokenService : ServiceBase, IAccessTokenService
    {
        private readonly IAuthenticationService authenticationService;

        public AccessTokenService(IClientService clientService,
                                  INetworkService networkService,
                                  ITrackingService trackingService,
                                  ICacheService cacheService,
                                  IAuthenticationService authenticationService) : base(clientService, networkService, trackingService, cacheService)
        {
            this.authenticationService = authenticationService;
        }

        /// <summary>
        /// True when a new bearer token was stored. False with no refresh token, after a sign-out
        /// for an expired one, or on a failure (tracked).
        /// </summary>
        public async Task<bool> RefreshAsync()
        {
            try
            {
                var refreshToken = this.Client.LoadSessionState().RefreshToken;
                if (string.IsNullOrEmpty(refreshToken))
                {
                    return false;
                }

                var response = await this.Client.SendAsync(HttpMethod.Post, "api/auth/refresh", new { RefreshToken = refreshToken });
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    await this.authenticationService.LogoutAsync(true);
                    return false;
                }

                response.EnsureSuccessStatusCode();
                this.Client.StoreSessionState(this.DeserializeModel<Session>(await response.Content.ReadAsStringAsync()));
                return true;
            }
            catch (Exception ex)
            {
                this.TrackingService.TrackException(ex);
                return false;
            }
        }
    }
}
