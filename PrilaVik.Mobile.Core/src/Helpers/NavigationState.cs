/*
 * A string-keyed dictionary of navigation values in which Set adds or overwrites a key and Remove
 * does nothing for a key that is absent.
 */
using System.Collections.Generic;
using PrilaVik.Mobile.Core.Services.Interfaces;


namespace PrilaVik.Mobile.Core.Helpers
{
    public class NavigationState : Dictionary<string, object>, INavigationState
    {
        /// <summary>
        /// Gives the stored value back as dynamic; the value is null when the key is absent.
        /// </summary>
        public bool TryGetValue(string key, out dynamic value)
        {
            return base.TryGetValue(key, out value);
        }

        public void Set(string key, dynamic value)
        {
            if (ContainsKey(key))
            {
                this[key] = value;
            }
            else
            {
                Add(key, value);
            }
        }

        public void Remove(string key)
        {
            if (ContainsKey(key))
            {
                base.Remove(key);
            }
        }
    }
}
