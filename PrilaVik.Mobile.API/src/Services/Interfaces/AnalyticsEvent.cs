using System.Collections.Generic;

namespace PrilaVik.Mobile.API.Services.Interfaces
{
    /// <summary>
    /// An event for ITrackingService: its name, the screen it happened on and named values.
    /// </summary>
    public class AnalyticsEvent
    {
        public AnalyticsEvent(string eventName, string screenName)
        {
            Name = eventName;
            ScreenName = screenName;
        }

        public string Name { get; }

        public string ScreenName { get; }

        public IDictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Sets a property (a later value for the same key replaces the earlier one) and returns
        /// this event, so calls can be chained.
        /// </summary>
        public AnalyticsEvent WithProperty(string key, string value)
        {
            Properties[key] = value;
            return this;
        }
    }
}
