// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are written to the log instead of being sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics {
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
            Debug.Log("Analytics " + customEventName + ": " + data);
            return AnalyticsResult.Ok;
        }
    }
}
