/*
 * Shows a promotion button for a few seconds at a time, spaced by a set interval, until the player
 * presses it once. Pressing it saves a flag, so the button never comes back, and opens an
 * AskManager prompt that calls Yes or No on this object.
 */
using UnityEngine;

public class CrossAppManager : MonoBehaviour {

	public GameObject button;
	/// <summary>
	/// The interval is in minutes, but showDuration is used directly against seconds.
	/// </summary>
	public float interval;
	public float showDuration;
	private bool canShow;
	private static CrossAppManager instance;
	private float hideTime;
	private float showTime;
	// Use this for initialization
	void Awake () {
		instance = this;
	}

	void Start()
	{
		canShow = PlayerPrefs.GetInt ("CrossApp", 0) == 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Unscaled time keeps these timers running even while the game's time scale is zero.
		if (canShow && !button.activeSelf && Time.unscaledTime - hideTime > interval * 60f && TutorialManager.isFinish()) {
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

	public void Yes()
	{
		Application.OpenURL ("http://play.google.com/store/apps/details?id=com.example.otherapp");
	}

	public void No()
	{
	}

	public void press()
	{
		hideTime = Time.unscaledTime;
		button.SetActive (false);
		canShow = false;
		// Saving the flag to PlayerPrefs means canShow stays false after a restart, because Start
		// reads this key.
		PlayerPrefs.SetInt ("CrossApp", 1);
		AskManager.show (TextLang.get("cross_app"), base.gameObject);
	}
}
