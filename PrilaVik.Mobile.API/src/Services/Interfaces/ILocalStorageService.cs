using System;

namespace PrilaVik.Mobile.API.Services.Interfaces
{
    /// <summary>
    /// Device storage for preferences such as "UserName", "UserID" and the language.
    /// </summary>
    public interface ILocalStorageService
    {
        /// <summary>
        /// Returns null when nothing is stored under the key.
        /// </summary>
        string Load(string key);

        /// <summary>
        /// Reads a value saved as a Guid string; Guid.Empty when there is none.
        /// </summary>
        Guid LoadGuid(string key);

        void Save(string key, string value);

        void Save(string key, int value);

        void ClearAll();
    }
}
