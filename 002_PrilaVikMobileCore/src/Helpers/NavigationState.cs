using System.Collections.Generic;
using PrilaVik.Mobile.Core.Services.Interfaces;


namespace PrilaVik.Mobile.Core.Helpers
{
    public class NavigationState : Dictionary<string, object>, INavigationState
    {
        /// <summary>
        /// Returns false and a null value when the key is absent.
        /// </summary>
        public bool TryGetValue(string type, out dynamic value)
        {
            return base.TryGetValue(type, out value);
        }

        /// <summary>
        /// Overwrites an existing key instead of throwing as Add would on a duplicate.
        /// </summary>
        public void Set(string type, dynamic value)
        {
            if (ContainsKey(type))
            {
                this[type] = value;
            }
            else
            {
                Add(type, value);
            }
        }

        /// <summary>
        /// A missing key is ignored, so removing twice is harmless.
        /// </summary>
        public void Remove(string type)
        {
            if (ContainsKey(type))
            {
                base.Remove(type);
            }
        }
    }
}
