using System;
using Newtonsoft.Json.Converters;
using PrilaVik.Mobile.API.Models.ContentManagement.Widgets;

namespace PrilaVik.Mobile.API.Models.ContentManagement.Converters
{
    /// <summary>
    /// Reads and writes an action's ActionType by name.
    /// </summary>
    public class ActionConverter : StringEnumConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(ActionType);
    }
}
