using PrilaVik.Mobile.API.Services.Interfaces;

namespace PrilaVik.Mobile.Droid.Services
{
    /// <summary>
    /// The app's secrets, such as the "bearerToken", kept apart from the other preferences so that
    /// clearing one set leaves the other.
    /// </summary>
    public class SecureStorageService : PreferencesStorageService, ISecureStorageService
    {
        public SecureStorageService() : base("SecureStorage")
        {
        }
    }
}
