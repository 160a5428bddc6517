// Stand-in for MvvmCross's MvxEnumerableExtensions: list helpers on a plain IEnumerable, as adapters hold their items.
using System.Collections;

namespace MvvmCross.Binding.Extensions
{
    public static class MvxEnumerableExtensions
    {
        public static int Count(this IEnumerable enumerable)
        {
            if (enumerable is ICollection collection)
            {
                return collection.Count;
            }
            var count = 0;
            foreach (var unused in enumerable)
            {
                count++;
            }
            return count;
        }

        /// <summary>
        /// The index of the first item equal to item, or -1.
        /// </summary>
        public static int GetPosition(this IEnumerable items, object item)
        {
            var position = 0;
            foreach (var candidate in items)
            {
                if (Equals(candidate, item))
                {
                    return position;
                }
                position++;
            }
            return -1;
        }

        /// <summary>
        /// The item at the position, or null past the end.
        /// </summary>
        public static object ElementAt(this IEnumerable items, int position)
        {
            foreach (var item in items)
            {
                if (position-- == 0)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
