// Stand-in for Unity Analytics' AnalyticsEvent: prints each custom event on standard output.
using System;
using System.Collections.Generic;
using Sdks;

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            Console.WriteLine("[Analytics] Custom " + customEventName + " " + StandInLog.Format(eventData));
            return AnalyticsResult.Ok;
        }
    }
}
