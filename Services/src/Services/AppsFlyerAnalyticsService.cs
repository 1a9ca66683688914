/*
 * Sends analytics events to AppsFlyer once the SDK has been started against the current activity.
 * Initialization starts from the constructor without being awaited, so events logged before it
 * finishes, or after it fails, are dropped. Exceptions are not reported by this service.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Com.Appsflyer;
using Utils;
using Log = Android.Util.Log;

namespace Services {
	public class AppsFlyerAnalyticsService : IAnalyticsService {
		private Context _context;
		private readonly AndroidAppLifecycleService _lifecycleService;
		private bool _initialized = false;

		public AppsFlyerAnalyticsService(string devKey, AndroidAppLifecycleService lifecycleService) {
			_lifecycleService = lifecycleService;
			InitAsync(devKey);
		}

		/// <summary>
		/// async void, so no caller can observe its failure; a thrown exception only leaves
		/// _initialized false.
		/// </summary>
		private async void InitAsync(string devKey) {
			try {
				_context = await _lifecycleService.GetActivityAsync();

				AppsFlyerLib.Instance.Init(devKey, null, _context);
				AppsFlyerLib.Instance.Start(_context);
				_initialized = true;
			}
			catch (Exception e) {
				_initialized = false;
			}
		}

		public void LogEvent(string eventName, Dictionary<string, string> eventParams) {
			if (!_initialized) return;
			
			try {
				// A null parameter map is passed to the SDK as null, not as an empty map; each
				// string value is converted to a Java object on assignment.
				var values = eventParams == null ? null : new Dictionary<string, Java.Lang.Object>();
				if (eventParams != null) {
					foreach (var (key, value) in eventParams) {
						values[key] = value;
					}
				}
			
				AppsFlyerLib.Instance.LogEvent(_context, eventName, values);
			}
			catch (Exception e) {
			}
		}

		public void LogException(Exception ex, bool isFatal) { }
	}
}
