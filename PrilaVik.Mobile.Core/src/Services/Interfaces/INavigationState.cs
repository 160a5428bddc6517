/*
 * Stores navigation data as key-value pairs, with try-get, set and remove by string key.
 */
namespace PrilaVik.Mobile.Core.Services.Interfaces
{
    public interface INavigationState
    {
        bool TryGetValue(string key, out object value);
        void Set(string key, object value);
        void Remove(string key);
    }
}
