/*
 * Supplies site-level settings to the mobile app from fixed values built in code. GetWebsite
 * returns a Website with only MobilePrimaryColor set, and GetSiteMessage gives back the caller's
 * default. GetLanguages builds a two-entry language list. The constructor only forwards its
 * services to ServiceBase, and none of these methods use the client, network or cache services;
 * only the tracking service is used, in the catch blocks.
 */
#region Using directives

using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;

#endregion

namespace PrilaVik.Mobile.API.Services
{
    public class WebsiteService : ServiceBase, IWebsiteService
    {
        public WebsiteService(IClientService clientService, INetworkService networkService, ITrackingService trackingService, ICacheService cacheService) : base(clientService, networkService, trackingService, cacheService)
        {
        }

        public async Task<Website> GetWebsite()
        {
            try
            {
                // Each call builds a new Website, so a caller can change the result without
                // affecting later calls; every property other than MobilePrimaryColor keeps its
                // default value.
                return new Website() { MobilePrimaryColor = "#FF553E" };
            }
            catch (Exception ex)
            {
                this.TrackingService.TrackException(ex);
                return null;
            }
        }

        public async Task<string> GetSiteMessage(string messageName, string defaultMessage = null)
        {
            // messageName is ignored, and a caller that passes no default gets null back; for
            // example, GetSiteMessage("x") returns null.
            return defaultMessage;
        }

        public async Task<LanguageCollectionModel> GetLanguages()
        {
            try
            {
                // English is the only entry marked IsDefault and IsSelected, so code that picks
                // the default or selected language gets en-US. Both entries have IsLive set to
                // true.
                return new LanguageCollectionModel()
                           {
                               Languages = new System.Collections.Generic.List<Language>()
                                               {
                                                   new Language()
                                                       {
                                                           Id = "1",
                                                           LanguageCode = "en",
                                                           CultureCode = "en-US",
                                                           Description = "English",
                                                           IsDefault = true,
                                                           IsLive = true,
                                                           IsSelected = true
                                                       },
                                                   new Language()
                                                       {
                                                           Id = "2",
                                                           LanguageCode = "vi",
                                                           CultureCode = "vi-VN",
                                                           Description = "Vietnamese",
                                                           IsDefault = false,
                                                           IsLive = true,
                                                           IsSelected = false
                                                       }
                                               }
                           };
            }
            catch (Exception ex)
            {
                // Reached only if building the list throws; the caller then gets null rather than
                // an empty collection and must check for it.
                this.TrackingService.TrackException(ex);
                return null;
            }
        }
    }
}
