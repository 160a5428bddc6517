using System;
using System.Reflection;

namespace PrilaVik.Mobile.API.Services.Attributes
{
    /// <summary>
    /// Marks a sort-order enum field with the title of its group, its own title and the sort
    /// value sent to the server.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SortOrderAttribute : Attribute
    {
        public SortOrderAttribute(string groupTitle, string title, string value)
        {
            GroupTitle = groupTitle;
            Title = title;
            Value = value;
        }

        public string GroupTitle { get; }

        public string Title { get; }

        public string Value { get; }

        /// <summary>
        /// A field without the attribute gives its name.
        /// </summary>
        public static string GetSortOrderGroupTitle<T>(T sortOrder) where T : struct
        {
            return GetAttribute(sortOrder)?.GroupTitle ?? sortOrder.ToString();
        }

        /// <summary>
        /// A field without the attribute gives its name.
        /// </summary>
        public static string GetSortOrderTitle<T>(T sortOrder) where T : struct
        {
            return GetAttribute(sortOrder)?.Title ?? sortOrder.ToString();
        }

        /// <summary>
        /// Read afresh on each call, so titles built from localized texts follow the current
        /// language.
        /// </summary>
        private static SortOrderAttribute GetAttribute<T>(T sortOrder)
        {
            return typeof(T).GetField(sortOrder.ToString())?.GetCustomAttribute<SortOrderAttribute>();
        }
    }
}
