/*
 * Writes analytics events and exceptions to the Android log instead of sending them anywhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utils;
using Log = Android.Util.Log;

namespace Services {
	public class ConsoleAnalyticsService : IAnalyticsService {
		public void LogEvent(string eventName, Dictionary<string, string> eventParams) {
			// For params {a:1, b:2} this gives a:'1', b:'2', logged inside braces; null params
			// interpolate as empty braces.
			var paramsStr = eventParams?.Select(it => it.Key + ":'" + it.Value + "'").JoinStrings(", ");
			Log.Info("#INFO#", $"LOG | EVENT | {eventName} | {{{paramsStr}}}");
		}

		public void LogException(Exception ex, bool isFatal) {
			Log.Warn("#ERROR#", $"LOG | EXCEPTION | isFatal:{isFatal} | {ex}");
		}
	}
}
