// Stands in for Unity Ads (UnityEngine.Advertisements): always supported and ready; Show plays nothing, reports
// `ad PLACEMENT` to the start and the video as Finished.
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
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false) => isInitialized = true;

        public static bool IsReady(string placementId = null) => true;

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            Engine.Say(placementId == null ? "ad" : "ad " + placementId);
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
