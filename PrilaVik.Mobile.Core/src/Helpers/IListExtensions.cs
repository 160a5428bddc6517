/*
 * Adds a ForEach extension to IList that runs the given action on each element in enumeration
 * order.
 */
using System.Collections.Generic;

namespace PrilaVik.Mobile.Core.Helpers
{
    public static class IListExtensions
    {
        public static void ForEach<T>(this IList<T> list, System.Action<T> action)
        {
            foreach (var element in list)
            {
                action(element);
            }
        }
    }
}
