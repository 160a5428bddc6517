// Stand-in for Akavache's BlobCache, IBlobCache and IFilesystemProvider (Akavache is not served here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using Akavache.Sqlite3;
using Splat;

namespace Akavache
{
    /// <summary>
    /// A key/value store of byte blobs; every call answers through an observable, and a missing
    /// key fails Get with KeyNotFoundException.
    /// </summary>
    public interface IBlobCache
    {
        IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null);
        IObservable<byte[]> Get(string key);
        IObservable<IEnumerable<string>> GetAllKeys();
        IObservable<Unit> Invalidate(string key);
        IObservable<Unit> InvalidateAll();
    }

    /// <summary>
    /// Tells where the caches keep their files.
    /// </summary>
    public interface IFilesystemProvider
    {
        string GetDefaultLocalMachineCacheDirectory();
    }

    /// <summary>
    /// Keeps the caches under the user's local application data folder (or $HOME), in a folder
    /// named after the application.
    /// </summary>
    internal class SimpleFilesystemProvider : IFilesystemProvider
    {
        public string GetDefaultLocalMachineCacheDirectory()
        {
            var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(root))
            {
                root = Environment.GetEnvironmentVariable("HOME") ?? Path.GetTempPath();
            }
            return Path.Combine(root, BlobCache.ApplicationName, "BlobCache");
        }
    }

    public static class BlobCache
    {
        private static readonly IFilesystemProvider filesystemProvider = new SimpleFilesystemProvider();
        private static IBlobCache localMachine;

        static BlobCache()
        {
            // As Akavache does, the file system provider is offered through Splat's locator.
            Locator.CurrentMutable.RegisterConstant(filesystemProvider, typeof(IFilesystemProvider));
        }

        /// <summary>
        /// Names the storage folder; set it before LocalMachine is first used.
        /// </summary>
        public static string ApplicationName { get; set; } = "Akavache";

        public static IBlobCache LocalMachine
        {
            get => localMachine ?? (localMachine = new SQLitePersistentBlobCache(filesystemProvider.GetDefaultLocalMachineCacheDirectory()));
            set => localMachine = value;
        }
    }
}
