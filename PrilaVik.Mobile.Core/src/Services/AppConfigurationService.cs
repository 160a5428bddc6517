using System;
using System.Net.Http;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Extensions;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Settings;
using Newtonsoft.Json.Linq;

namespace PrilaVik.Mobile.Core.Services
{
    /// <summary>
    /// The server's address is the one the user stored; the policy links come from the server's
    /// remote settings and are stored beside it. Authentication and verification use the same host.
    /// </summary>
    public class AppConfigurationService : IAppConfigurationService
    {
        private readonly ILocalStorageService localStorageService;
        private readonly IClientService clientService;

        public AppConfigurationService(ILocalStorageService localStorageService, IClientService clientService)
        {
            this.localStorageService = localStorageService;
            this.clientService = clientService;
        }

        /// <summary>
        /// Null or empty until a domain is stored under SettingsViewModel.DomainKey.
        /// </summary>
        public string Domain => localStorageService.Load(SettingsViewModel.DomainKey);

        public string AuthenticationDomain => Domain;

        public string VerifyServiceDomain => Domain;

        public bool ShouldUseStaticDomain => false;

        public string AppCenterSecretiOS => null;

        public string AppCenterSecretAndroid => null;

        /// <summary>
        /// Null until LoadRemoteSettings has succeeded; the links it loaded last are read from local
        /// storage, so a later start offers them too.
        /// </summary>
        public string PrivacyPolicyUrl => localStorageService.Load(nameof(PrivacyPolicyUrl));

        public string TermsOfUseUrl => localStorageService.Load(nameof(TermsOfUseUrl));

        /// <summary>
        /// Reads the settings of the server at the client's host. Throws when that server does not
        /// answer or answers with an error, so callers can tell a domain that does not respond; the
        /// links loaded before are then kept.
        /// </summary>
        public async Task LoadRemoteSettings()
        {
            var response = await clientService.SendAsync(HttpMethod.Get, "api/settings");
            response.EnsureSuccessStatusCode();

            var settings = JObject.Parse(await response.Content.ReadAsStringAsync());
            localStorageService.Save(nameof(PrivacyPolicyUrl), (string)settings["PrivacyPolicyUrl"]);
            localStorageService.Save(nameof(TermsOfUseUrl), (string)settings["TermsOfUseUrl"]);
        }

        /// <summary>
        /// Checks the domain as the settings screen does: the client is pointed at its host and port,
        /// and the domain is stored once that server's settings load; otherwise the host is put back.
        /// </summary>
        public async Task<bool> ChangeDomain(string domain)
        {
            var url = domain.MakeValidUrl();
            if (url == null)
            {
                return false;
            }

            var previousHost = clientService.Host;
            clientService.Host = new Uri(url).Authority;
            try
            {
                await LoadRemoteSettings();
            }
            catch (Exception)
            {
                clientService.Host = previousHost;
                return false;
            }

            localStorageService.Save(SettingsViewModel.DomainKey, clientService.Host);
            return true;
        }
    }
}
