using System.Threading.Tasks;

namespace PrilaVik.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Read-only domain, secret and policy settings, plus an asynchronous load of the remote
    /// settings.
    /// </summary>
    public interface IAppConfigurationService
    {
        string Domain { get; }

        string AuthenticationDomain { get; }

        string VerifyServiceDomain { get; }

        bool ShouldUseStaticDomain { get; }

        string AppCenterSecretiOS { get; }

        string AppCenterSecretAndroid { get; }

        string PrivacyPolicyUrl { get; }

        string TermsOfUseUrl { get; }
        
        Task LoadRemoteSettings();

        /// <summary>
        /// Stores the domain when its server's settings load; false for an empty or unreachable one.
        /// </summary>
        Task<bool> ChangeDomain(string domain);
    }
}
