/*
 * Formats events and exceptions into single log lines under one tag, appending any properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Util;
using PrilaVik.Mobile.API.Services.Interfaces;

namespace PrilaVik.Mobile.Droid.Services
{
    /// <summary>
    /// Writes the tracked events and exceptions to the device log.
    /// </summary>
    public class TrackingService : ITrackingService
    {
        private const string Tag = "Tracking";

        public void TrackEvent(AnalyticsEvent analyticsEvent)
        {
            Log.Info(Tag, $"{analyticsEvent.Name} [{analyticsEvent.ScreenName}]{Describe(analyticsEvent.Properties)}");
        }

        public void TrackException(Exception exception, IDictionary<string, string> properties = null)
        {
            // The exception's ToString brings its type, message and stack trace.
            Log.Error(Tag, $"{exception}{Describe(properties)}");
        }

        /// <summary>
        /// Null gives nothing; otherwise each pair adds " key=value", so an event Login on screen
        /// SignIn with method=email logs "Login [SignIn] method=email".
        /// </summary>
        private static string Describe(IDictionary<string, string> properties) =>
            properties == null ? string.Empty : string.Concat(properties.Select(property => $" {property.Key}={property.Value}"));
    }
}
