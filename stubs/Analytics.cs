// Plain stand-in for Unity Analytics, so the game's scripts can run without Unity: an event is only
// written to the log (Debug.Log); no service is called and nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Analytics event " + eventName + ": " + data);
            return AnalyticsResult.Ok;
        }
    }
}
