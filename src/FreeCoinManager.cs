/*
 * Shows a free-coin button on a timer while show has enabled it and an ad is loaded. Pressing it
 * plays an ad, and Reward grants a single coin and logs the rewarded view.
 */
using UnityEngine;

public class FreeCoinManager : MonoBehaviour {

	public GameObject button;
	public float interval;
	public float showDuration;
	/// <summary>
	/// canShow is set only by show and hide, so the button stays hidden until show is called.
	/// </summary>
	private bool canShow;
	private static FreeCoinManager instance;
	private float hideTime;
	private float showTime;
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {
		if (canShow && !button.activeSelf && Time.unscaledTime - hideTime > interval * 60f && TutorialManager.isFinish() && AdsManager.adLoaded()) {
			button.SetActive (true);
			showTime=Time.unscaledTime;
		}
		if (!canShow && button.activeSelf) {
			button.SetActive (false);
		}
		if (button.activeSelf && Time.unscaledTime - showTime > showDuration) {
			hideTime=Time.unscaledTime;
			button.SetActive (false);
		}

	}

	public static void show()
	{
		// This is refused during a multiplayer view or an active battle, so calling show there
		// still leaves the button hidden.
		instance.canShow = !MultiplayerSocial.instance.isView () && !MultiplayerBattleManager.instance.active;
	}

	public static void hide()
	{
		instance.canShow = false;
	}

	public void press()
	{
		// Resetting hideTime restarts the full interval before the button can appear again.
		hideTime = Time.unscaledTime;
		button.SetActive (false);
		AdsManager.Show(gameObject);
	}

	/// <summary>
	/// Reward is not called inside this class. press passes this object to AdsManager.Show.
	/// </summary>
	void Reward()
	{
		MissionRewardAttr r = new MissionRewardAttr ();
		r.coin = true;
		// The reward is one unit of the coin currency, applied by process before the reward screen
		// shows it.
		r.value = 1;
		r.process ();
		RewardScreen.show (TextLang.get ("earned"), r, Color.black, Color.white);
		Analytics.LogEvent ("Rewarded_Video");
		SocialController.instance.sendEvent("EVENT_ID_REWARDED_VIDEO",1);
	}
}
