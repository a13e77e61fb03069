// Stand-in for Unity Analytics (UnityEngine.Cloud.Analytics): prints the events instead of sending them.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
    public static class UnityAnalytics
    {
        public static void StartSDK(string projectId)
        {
            Debug.Log("Analytics: started");
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics event: " + customEventName);
        }
    }
}
