using System;
using Newtonsoft.Json.Converters;
using PrilaVik.Mobile.API.Models.ContentManagement.Widgets;

namespace PrilaVik.Mobile.API.Models.ContentManagement.Converters
{
    /// <summary>
    /// Reads and writes a PageWidgetType by name.
    /// </summary>
    public class PageWidgetTypeConverter : StringEnumConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(PageWidgetType);
    }
}
