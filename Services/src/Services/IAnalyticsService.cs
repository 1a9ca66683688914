/*
 * A contract for sending named events with optional string parameters, and exceptions marked as
 * fatal or not, to analytics.
 */
using System;
using System.Collections.Generic;

namespace Services
{
    public interface IAnalyticsService
    {
        /// <summary>
        /// eventParams may be null.
        /// </summary>
        void LogEvent(string eventName, Dictionary<string, string> eventParams);
        void LogException(Exception ex, bool isFatal);
    }
}
