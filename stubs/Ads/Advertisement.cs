// Stand-in for Unity Ads (UnityEngine.Advertisements): a video "plays" at once and ends Finished,
// unless a test has set Advertisement.NextResult for the next one.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static bool isSupported { get { return true; } }

        /// <summary>Set by a test: the result of the next Show only (then cleared).</summary>
        public static ShowResult? NextResult { get; set; }

        public static void Initialize(string appId, bool testMode)
        {
            initialized = true;
            Debug.Log("Unity Ads: initialized" + (testMode ? " (test mode)" : ""));
        }

        public static bool IsReady()
        {
            return initialized;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            ShowResult result = NextResult ?? ShowResult.Finished;
            NextResult = null;
            Debug.Log("Unity Ads: video " + result);
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}
