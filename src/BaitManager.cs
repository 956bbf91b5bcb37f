/*
 * Tracks a single active bait, its icon and its countdown. use starts a bait from the item's
 * BaitValues, Update counts it down against the wall clock and clears it when time runs out, and
 * canUse blocks a second bait until then.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class BaitManager : MonoBehaviour {

	public GameObject view;
	public Text timeText;
	public Image image;
	private BaitValues actual;
	private DateTime endTime;
	private static BaitManager instance;
	void Awake()
	{
		instance = this;
		view.gameObject.SetActive (false);
	}

	void Update()
	{
		if (actual != null) {
			TimeSpan timeLeft=(endTime.Subtract(DateTime.Now));
			// The text shows whole minutes and zero-padded seconds. For example, 90 seconds left
			// becomes "1:30".
			timeText.text = timeLeft.Minutes+":"+timeLeft.Seconds.ToString("00");
			if(timeLeft.TotalSeconds<=0)
			{
				// Setting actual to null ends the bait, which makes canUse true again and makes
				// inUse return null.
				actual=null;
				view.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// The name is not checked. Any bait is blocked while another one is active.
	/// </summary>
	public static bool canUse (string name)
	{
		return instance.actual==null;
	}

	public static void use (string name)
	{
		instance.actual = ItemsAttrs.get (name).o.GetComponent<BaitValues> ();
		instance.endTime=DateTime.Now.Add(TimeSpan.FromSeconds(instance.actual.duration));
		instance.image.sprite = ItemsAttrs.get (name).spriteUI;
		instance.view.gameObject.SetActive (true);
		// Each bait type number is reported under its own label. Types outside 0–3 are not sent to
		// Analytics, but the social event below is still sent.
		switch (instance.actual.type) {
		case 0:
			Analytics.LogEvent ("Use_Potion", "Uncommon");
			break;
		case 1:
			Analytics.LogEvent ("Use_Potion", "Rare");
			break;
		case 2:
			Analytics.LogEvent ("Use_Potion", "Epic");
			break;
		case 3:
			Analytics.LogEvent ("Use_Potion", "Lend");
			break;
		}
		SocialController.instance.sendEvent("EVENT_ID_USE_POTION",1);
	}

	public static BaitValues inUse ()
	{
		return instance.actual;
	}
}
