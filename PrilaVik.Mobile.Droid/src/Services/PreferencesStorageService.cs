using Android.App;
using Android.Content;

namespace PrilaVik.Mobile.Droid.Services
{
    /// <summary>
    /// Keeps string values under their keys in one named set of the app's shared preferences.
    /// </summary>
    public abstract class PreferencesStorageService
    {
        private readonly ISharedPreferences preferences;

        protected PreferencesStorageService(string name)
        {
            preferences = Application.Context.GetSharedPreferences(name, FileCreationMode.Private);
        }

        public string Load(string key) => preferences.GetString(key, null);

        public void Save(string key, string value) => preferences.Edit().PutString(key, value).Apply();

        public void ClearAll() => preferences.Edit().Clear().Apply();
    }
}
