using System;
using Newtonsoft.Json.Converters;
using PrilaVik.Mobile.API.Models.ContentManagement.Pages;

namespace PrilaVik.Mobile.API.Models.ContentManagement.Converters
{
    /// <summary>
    /// Reads and writes a PageType by name.
    /// </summary>
    public class PageTypeConverter : StringEnumConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(PageType);
    }
}
