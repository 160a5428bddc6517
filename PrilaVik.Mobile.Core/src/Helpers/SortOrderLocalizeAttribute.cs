using PrilaVik.Mobile.API.Services.Attributes;
using PrilaVik.Mobile.Core.Services;
using System;

namespace PrilaVik.Mobile.Core.Helpers
{
    public class SortOrderLocalizeAttribute : SortOrderAttribute
    {
        /// <summary>
        /// Ascending gets an up arrow and no suffix; any other direction gets a down arrow and
        /// "DESC".
        /// </summary>
        public SortOrderLocalizeAttribute(string title, string value, SortDirection sortDirection) : base(title.Localized(), $"{title.Localized()} {(sortDirection == SortDirection.Ascending ? "↑" : "↓")}", $"{value} {(sortDirection == SortDirection.Ascending ? String.Empty : "DESC")}" )
        {
        }
    }
}
