using System.Threading.Tasks;

namespace PrilaVik.Mobile.API.Services.Interfaces
{
    /// <summary>
    /// Stores byte blobs by key on the device.
    /// </summary>
    public interface ICacheService
    {
        /// <summary>
        /// Returns null when nothing is stored under the key.
        /// </summary>
        Task<byte[]> LoadPersistedData(string key);

        Task PersistData(string key, byte[] data);

        Task ClearAll();
    }
}
