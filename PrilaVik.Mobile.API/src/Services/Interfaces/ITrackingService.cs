/*
 * Reports analytics events and caught exceptions; an exception may carry optional named string
 * properties.
 */
using System;
using System.Collections.Generic;

namespace PrilaVik.Mobile.API.Services.Interfaces
{
    public interface ITrackingService
    {
        void TrackEvent(AnalyticsEvent analyticsEvent);

        void TrackException(Exception exception, IDictionary<string, string> properties = null);
    }
}
