/*
 * Loads a rewarded video ad and shows it on request, then reports the result to a game object
 * through SendMessage. Awake stores the instance in a static field so that the static Show and
 * adLoaded can reach it. The ad event handlers only set flags. Update acts on those flags on a
 * later frame: it reloads the ad and sends "Reward" to the last target. Update also does the first
 * load, once ShareManager reports the system as loaded.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour {
	private RewardBasedVideoAd rewardVideo;
	
	private GameObject target;
	
	private AdRequest request;
	
	public bool debug;
	
	/// <summary>
	/// Set in Awake. Show reads it without a null check, so Show needs Awake to have run first.
	/// </summary>
	private static AdsManager a;
	
	void Awake () {
		a = this;
	}
	
	private bool reward;
	
	void Start () {
	}
	
	private bool reload = false;
	
	private bool started = false;
	
	void Update () {
		if (reload) {
			loadAd ();
			reload = false;
		}
		
		if (reward) {
			target.SendMessage ("Reward", SendMessageOptions.DontRequireReceiver);
			reward = false;
		}

		// The started flag limits this initial load to one. Every later load comes from the reload
		// flag above.
		if (!ShareManager.SystemLoaded () || started) return;
		
		Debug.Log ("Starting Ads");
		loadAd ();
		started = true;
	}
	
	void loadAd () {
		string id = "YOUR_REWARDED_AD_UNIT_ID";
		
		rewardVideo = RewardBasedVideoAd.Instance;
		
		if (debug) {
			request = new AdRequest.Builder().AddTestDevice ("YOUR_TEST_DEVICE_ID_1").AddTestDevice ("YOUR_TEST_DEVICE_ID_2").Build();
		} else {
			request = new AdRequest.Builder().Build();
		}
		
		// The handlers are removed before they are added, so each load leaves them added once.
		rewardVideo.LoadAd(request, id);
		
		rewardVideo.OnAdRewarded -= HandleReward;
		rewardVideo.OnAdRewarded += HandleReward;
		
		rewardVideo.OnAdClosed -= HandleCancel;
		rewardVideo.OnAdClosed += HandleCancel;
		rewardVideo.OnAdLeavingApplication -= HandleCancel;
		rewardVideo.OnAdLeavingApplication += HandleCancel;
		rewardVideo.OnAdFailedToLoad -= HandleCancel;
		rewardVideo.OnAdFailedToLoad += HandleCancel;
	}
	
	/// <summary>
	/// Stores the target so that the "Reward" message sent later from Update goes to the most
	/// recent object passed here.
	/// </summary>
	public static void Show (GameObject target) {
		a.target = target;
		if (a.rewardVideo != null && a.rewardVideo.IsLoaded ()) {
			a.rewardVideo.Show ();
		} else {
			a.target.SendMessage ("Failed", SendMessageOptions.DontRequireReceiver);
			MsgManager.show (TextLang.get ("video_failed_connection"), true);
		}
	}
	
	public static bool adLoaded () {
		if (a == null || a.rewardVideo == null) return false;
		return a.rewardVideo.IsLoaded ();
	}
	
	/// <summary>
	/// A watched ad is used up, so reload asks Update for a fresh one. The reward flag makes Update
	/// send "Reward" to the target.
	/// </summary>
	public void HandleReward (object sender, System.EventArgs args) {
        reload = true;
		reward = true;
    }
	
	/// <summary>
	/// Closing, leaving the app and failing to load all end here, so the target gets no "Reward". A
	/// failed load requests another load on the next frame.
	/// </summary>
	public void HandleCancel (object sender, System.EventArgs args) {
		reload = true;
	}
}
