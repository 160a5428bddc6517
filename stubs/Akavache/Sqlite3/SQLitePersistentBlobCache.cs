// Stand-in for Akavache.Sqlite3's SQLitePersistentBlobCache: the blobs are kept on disk, one file per key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;

namespace Akavache.Sqlite3
{
    /// <summary>
    /// Each key is a file named by the hex of its UTF-8 bytes; the file holds the expiry (UTC
    /// ticks, long.MaxValue for none) followed by the blob. Expired entries read as absent.
    /// </summary>
    public class SQLitePersistentBlobCache : IBlobCache
    {
        private readonly object gate = new object();
        private readonly string directory;

        public SQLitePersistentBlobCache(string directory)
        {
            this.directory = directory;
        }

        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null)
        {
            return Run(() =>
            {
                Directory.CreateDirectory(directory);
                using (var writer = new BinaryWriter(File.Create(PathOf(key))))
                {
                    writer.Write(absoluteExpiration?.UtcTicks ?? long.MaxValue);
                    writer.Write(data);
                }
                return Unit.Default;
            });
        }

        public IObservable<byte[]> Get(string key)
        {
            return Run(() => Read(key) ?? throw new KeyNotFoundException($"The given key '{key}' was not present in the cache."));
        }

        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            return Run(() => Files()
                .Select(file => Encoding.UTF8.GetString(FromHex(Path.GetFileName(file))))
                .Where(key => Read(key) != null)
                .ToList()
                .AsEnumerable());
        }

        public IObservable<Unit> Invalidate(string key)
        {
            return Run(() =>
            {
                File.Delete(PathOf(key));
                return Unit.Default;
            });
        }

        public IObservable<Unit> InvalidateAll()
        {
            return Run(() =>
            {
                foreach (var file in Files())
                {
                    File.Delete(file);
                }
                return Unit.Default;
            });
        }

        private IObservable<T> Run<T>(Func<T> work)
        {
            return Observable.Start(() =>
            {
                lock (gate)
                {
                    return work();
                }
            });
        }

        /// <summary>
        /// Returns the blob, or null when it is absent or expired (an expired file is removed).
        /// </summary>
        private byte[] Read(string key)
        {
            var path = PathOf(key);
            if (!File.Exists(path))
            {
                return null;
            }
            var bytes = File.ReadAllBytes(path);
            if (BitConverter.ToInt64(bytes, 0) <= DateTimeOffset.UtcNow.UtcTicks)
            {
                File.Delete(path);
                return null;
            }
            return bytes.Skip(sizeof(long)).ToArray();
        }

        private IEnumerable<string> Files() => Directory.Exists(directory) ? Directory.GetFiles(directory) : new string[0];

        private string PathOf(string key) => Path.Combine(directory, string.Concat(Encoding.UTF8.GetBytes(key).Select(b => b.ToString("x2"))));

        private static byte[] FromHex(string hex) => Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
    }
}
