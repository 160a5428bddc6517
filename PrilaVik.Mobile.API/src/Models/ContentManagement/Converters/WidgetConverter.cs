/*
 * Reads a page widget by loading its JSON object whole, reading its case-insensitive "type" to
 * pick and create a subclass, then filling that instance from the same object. Writing is never
 * handled here.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrilaVik.Mobile.API.Models.ContentManagement.Widgets;

namespace PrilaVik.Mobile.API.Models.ContentManagement.Converters
{
    /// <summary>
    /// Reads a widget as the subclass its "type" names; a widget without a type reads as null.
    /// </summary>
    public class WidgetConverter : JsonConverter
    {
        /// <summary>
        /// Only Widget itself matches, so populating a subclass below does not come back into this
        /// converter.
        /// </summary>
        public override bool CanConvert(Type objectType) => objectType == typeof(Widget);

        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Loading the whole object lets the type be read first and the properties be read
            // again afterwards.
            var item = JObject.Load(reader);
            Widget widget;
            switch (item.GetValue("type", StringComparison.OrdinalIgnoreCase)?.ToObject<PageWidgetType>(serializer))
            {
                case PageWidgetType.Carousel:
                    widget = new CarouselWidget();
                    break;
                case PageWidgetType.ProductCarousel:
                    widget = new ProductCarouselWidget();
                    break;
                case PageWidgetType.Actions:
                    widget = new ActionsWidget();
                    break;
                case PageWidgetType.SearchHistory:
                    widget = new SearchHistoryWidget();
                    break;
                default:
                    return null;
            }
            // A fresh reader over the loaded object is needed because the original reader has
            // already moved past it.
            serializer.Populate(item.CreateReader(), widget);
            return widget;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
