#region Using directives

using PrilaVik.Mobile.API.Services.Interfaces;

#endregion

namespace PrilaVik.Mobile.API.Services
{
    /// <summary>
    /// The account service the sign-in screens are given; they call none of its members yet.
    /// </summary>
    public class AccountService : ServiceBase, IAccountService
    {
        public AccountService(IClientService clientService, INetworkService networkService, ITrackingService trackingService, ICacheService cacheService) : base(clientService, networkService, trackingService, cacheService)
        {
        }
    }
}
