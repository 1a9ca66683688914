/*
 * Thin layer over IAnalyticsService for logging named events with up to two string parameters. It
 * also offers extensions that wrap an action or an observable so the event is logged each time it
 * runs. The NoTrack methods take an action name and do nothing.
 */
using System;
using System.Reactive.Linq;
using Services;

namespace Misalio
{
    public class TrackerComponent
    {
        private readonly IAnalyticsService _analytics;

        public TrackerComponent(IAnalyticsService analytics)
        {
            _analytics = analytics;
        }

        internal void NoTrackButton2(string actionName)
        {
        }
        
        internal void NoTrackButton(string actionName)
        {
        }

        internal void NoTrackReview2(string actionName)
        {
        }

        public void TrackEvent(string eventName)
        {
            _analytics.LogEvent(eventName, null);
        }
        
        /// <summary>
        /// Values are turned into strings with ToString, so a null reference value throws before
        /// anything is logged.
        /// </summary>
        public void TrackEvent<TValue1>(string eventName, string key1, TValue1 value1)
        {
            _analytics.LogEvent(eventName, new()
            {
                { key1, value1.ToString() },
            });
        }

        internal void TrackEvent<TValue1, TValue2>(string eventName, string key1, TValue1 value1, string key2, TValue2 value2)
        {
            _analytics.LogEvent(eventName, new()
            {
                { key1, value1.ToString() },
                { key2, value2.ToString() },
            });
        }
    }

    public static class TrackerComponentExtensions
    {
        public static Action MakeTracking<TValue1>(this Action action, TrackerComponent tracker, string eventName, string key1, Func<TValue1> value1)
        {
            // value1 is evaluated on each call of the returned action, not when wrapping. The
            // event is logged before action runs, so it is logged even if action throws.
            return () =>
            {
                tracker.TrackEvent(eventName, key1, value1().ToString());
                action();
            };
        }
        
        public static Action MakeTracking(this Action action, TrackerComponent tracker, string eventName)
        {
            return () =>
            {
                tracker.TrackEvent(eventName);
                action();
            };
        }

        public static Action MakeTracking(this TrackerComponent tracker, string eventName, Action action)
        {
            return () =>
            {
                tracker.TrackEvent(eventName);
                action();
            };
        }

        public static IObservable<T> MakeTracking<T>(this IObservable<T> obs, TrackerComponent tracker, string eventName)
        {
            // Select is lazy: the event is logged once per element for each subscriber, and
            // nothing is logged until someone subscribes.
            return obs.Select(it =>
            {
                tracker.TrackEvent(eventName);
                return it;
            });
        }
    }
}
