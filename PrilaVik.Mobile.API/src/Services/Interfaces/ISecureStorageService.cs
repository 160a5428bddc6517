namespace PrilaVik.Mobile.API.Services.Interfaces
{
    /// <summary>
    /// Device storage for secrets such as the "bearerToken".
    /// </summary>
    public interface ISecureStorageService
    {
        /// <summary>
        /// Returns null when nothing is stored under the key.
        /// </summary>
        string Load(string key);

        void Save(string key, string value);

        void ClearAll();
    }
}
