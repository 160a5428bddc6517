/*
 * Keeps the app's current login session in memory and hands it to the client for storage.
 * PostSession and PatchSession both pass the session to Client.StoreSessionState and then cache it
 * in currentSession. They differ only in whether the result is wrapped in a ServiceResponse.
 * ResetPassword and GetCurrentSession ask the client to load stored state and then return the
 * cached field. Every method except ClearCache reports a thrown exception to the tracking service
 * and returns null instead of rethrowing.
 */
#region Using directives

using System;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Security.Authentication;
using System.Threading.Tasks;

#endregion

namespace PrilaVik.Mobile.API.Services
{
    public class SessionService : ServiceBase, ISessionService
    {
        /// <summary>
        /// Assigned only by PostSession and PatchSession, after the client has stored the session,
        /// so it stays null until one of them succeeds.
        /// </summary>
        private Session currentSession;
        public Session CurrentSession => currentSession;

        public SessionService(IClientService clientService, 
                              INetworkService networkService, 
                              ITrackingService trackingService, 
                              ICacheService cacheService) : base(clientService, networkService, trackingService, cacheService)
        {
        }

        public async Task<ServiceResponse<Session>> PostSession(Session session)
        {
            try
            {
                // Storing comes before the assignment below, so if the client throws,
                // currentSession keeps its previous value and the caller gets null.
                this.Client.StoreSessionState(session);
                this.currentSession = session;
                return new ServiceResponse<Session> { Model = session };
            }
            catch (Exception ex)
            {
                this.TrackingService.TrackException(ex);
                return null;
            }
        }
        public async Task<Session> PatchSession(Session session)
        {
            try
            {
                this.Client.StoreSessionState(session);
                this.currentSession = session;
                return session;
            }
            catch (Exception ex)
            {
                this.TrackingService.TrackException(ex);
                return null;
            }
        }

        public async Task<Session> ResetPassword(string userName)
        {
            try
            {
                (await this.Client.SendAsync(HttpMethod.Post, "api/auth/password-reset", new { UserName = userName })).EnsureSuccessStatusCode();
                // Reached only when EnsureSuccessStatusCode passes; a non-success status throws,
                // goes to the catch, and the caller gets null.
                this.Client.LoadSessionState();
                return this.currentSession;
            }
            catch (Exception ex)
            {
                this.TrackingService.TrackException(ex);
                return null;
            }
        }

        public void ClearCache()
        {
            // Delegates to ServiceBase; currentSession is not touched, so GetCurrentSession still
            // returns the last stored session afterwards.
            this.ClearAllCaches();
        }

        public async Task<Session> GetCurrentSession()
        {
            try
            {
                this.Client.LoadSessionState();
                return this.CurrentSession;
            }
            catch (Exception ex)
            {
                this.TrackingService.TrackException(ex);
                return null;
            }
        }
    }
}
