using System;
using System.Globalization;
using PrilaVik.Mobile.API.Services.Interfaces;

namespace PrilaVik.Mobile.Droid.Services
{
    /// <summary>
    /// The app's preferences, such as "UserName", "UserID" and the language; numbers are kept as
    /// text so that Load reads them back.
    /// </summary>
    public class LocalStorageService : PreferencesStorageService, ILocalStorageService
    {
        public LocalStorageService() : base("LocalStorage")
        {
        }

        public Guid LoadGuid(string key) => Guid.TryParse(Load(key), out var value) ? value : Guid.Empty;

        public void Save(string key, int value) => Save(key, value.ToString(CultureInfo.InvariantCulture));
    }
}
