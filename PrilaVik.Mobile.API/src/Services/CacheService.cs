#region Using directives

using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using Akavache.Sqlite3;
using PrilaVik.Mobile.API.Services.Interfaces;

#endregion

namespace PrilaVik.Mobile.API.Services
{
    /// <summary>
    /// Keeps byte blobs by key in an on-disk blob cache, in the folder the file system provider
    /// gives (named after BlobCache.ApplicationName).
    /// </summary>
    public class CacheService : ICacheService
    {
        private readonly IBlobCache blobCache;

        public CacheService(IFilesystemProvider filesystemProvider)
        {
            this.blobCache = new SQLitePersistentBlobCache(filesystemProvider.GetDefaultLocalMachineCacheDirectory());
        }

        /// <summary>
        /// Returns null when nothing is stored under the key.
        /// </summary>
        public async Task<byte[]> LoadPersistedData(string key)
        {
            try
            {
                return await this.blobCache.Get(key);
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        public async Task PersistData(string key, byte[] data)
        {
            await this.blobCache.Insert(key, data);
        }

        public async Task ClearAll()
        {
            await this.blobCache.InvalidateAll();
        }
    }
}
