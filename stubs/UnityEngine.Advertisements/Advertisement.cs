// Stand-in for Unity Ads (UnityEngine.Advertisements): supported, initializes at once, ready once initialized;
// Show plays the ad for a short real-time wait on the frame loop, then calls back Finished.
using System;
using System.Collections;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private const float AdSeconds = 0.5f;

        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("[Ads] showing " + placementId);
            EngineHost.StartRoutine(PlayAd(placementId, showOptions));
        }

        private static IEnumerator PlayAd(string placementId, ShowOptions showOptions)
        {
            yield return new WaitForSecondsRealtime(AdSeconds);
            Debug.Log("[Ads] finished " + placementId);
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(ShowResult.Finished);
            }
        }
    }
}
