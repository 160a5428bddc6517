#region Using directives

using System.Threading.Tasks;
using Newtonsoft.Json;
using PrilaVik.Mobile.API.Services.Interfaces;

#endregion

namespace PrilaVik.Mobile.API.Services
{
    /// <summary>
    /// Holds what every service works with: the client, network state, tracking and the cache.
    /// </summary>
    public abstract class ServiceBase
    {
        protected readonly ICacheService cacheService;

        protected ServiceBase(IClientService clientService, INetworkService networkService, ITrackingService trackingService, ICacheService cacheService)
        {
            Client = clientService;
            NetworkService = networkService;
            TrackingService = trackingService;
            this.cacheService = cacheService;
        }

        protected IClientService Client { get; }

        protected INetworkService NetworkService { get; }

        protected ITrackingService TrackingService { get; }

        /// <summary>
        /// Waits for the cache to be cleared, so a failure is thrown to the caller. The clearing runs
        /// on the pool: its await must not come back to the (UI) thread that waits here.
        /// </summary>
        protected void ClearAllCaches()
        {
            Task.Run(cacheService.ClearAll).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Reads json into a T with the given converters; malformed json throws.
        /// </summary>
        protected T DeserializeModel<T>(string json, params JsonConverter[] converters)
        {
            return JsonConvert.DeserializeObject<T>(json, converters);
        }
    }
}
