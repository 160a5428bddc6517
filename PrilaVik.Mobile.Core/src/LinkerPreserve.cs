using System;
namespace PrilaVik.Mobile.Core
{
    /// <summary>
    /// The static reference below keeps the Akavache SQLite cache type from being linked away.
    /// </summary>
    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            // This code never executes. But will be seen by the linker.
            var className = typeof(Akavache.Sqlite3.SQLitePersistentBlobCache).FullName;
            throw new Exception(className);
        }
    }

    public class PreserveAttribute : Attribute
    {
        public PreserveAttribute()
        {
        }
    }
}
