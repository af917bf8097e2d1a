/*
 * Wraps Unity Ads in a singleton that survives scene loads: Start initializes the service once,
 * and callers show either the plain video placement or the rewarded one. Only the rewarded path
 * registers a result callback, and only a fully watched ad is reported to SwirlyUtils, tagged with
 * the network name.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Advertisements;

public class UnityAdListener : GenericSingletonClass<UnityAdListener> {
	public bool testMode = false;

	/// <summary>
	/// Skips initialization where ads are unsupported or the service is already initialized;
	/// testMode comes from the inspector field.
	/// </summary>
	void Start () {
        if (Advertisement.isSupported && !Advertisement.isInitialized) {
            Advertisement.Initialize("UNITY_ADS_GAME_ID", testMode);
        }
    }

    void OnGUIss () {// For testing, will draw a button that when clicked will play an ad.
		UnityEngine.Rect area = new UnityEngine.Rect(10, 10, 150, 50);
		string unityAdsButtonText = Advertisement.IsReady() ? "Show Ad" : "Waiting...";
		if (GUI.Button(area, unityAdsButtonText)) {
			ShowVideoAd();
		}
	}

	public void ShowVideoAd () {
        if (Advertisement.IsReady("video")) {
            Advertisement.Show("video");
         }else {
            Debug.LogWarning("Unable to show ad. The ad placement zone {0} is not ready.");
        }
    }

    public void ShowRewardedVideoAd () {
        if (Advertisement.IsReady("rewardedVideo")) {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        } else {
			Debug.LogWarning("unity Unable to show ad. The ad placement zone {0} is not ready.");
        }
    }

    /// <summary>
    /// Static callback for rewarded ads; skipped and failed results only log, so they grant no
    /// reward.
    /// </summary>
    static void HandleShowResult(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                SwirlyUtils.AdWatchedCompletely ("unity");
                break;
            case ShowResult.Skipped:
			Debug.LogWarning(string.Format ("The ad was skipped before reaching the end."));
                break;
            case ShowResult.Failed:
                Debug.Log("unity failed");
                Debug.LogWarning(string.Format ("The ad was failed to load."));
                break;
        }
    }
}
