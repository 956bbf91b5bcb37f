/*
 * Tracks the player's rank and star count, stores them through SecurePrefs, and shows them on a
 * bar. Awake sets each rank's star cap. addStars carries overflow into higher ranks and pins stars
 * at the cap on the last rank. It also sends social events and analytics on a rank-up and on a
 * gain. The dirt flag defers the UI refresh to Update, and save does nothing until load has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stars : SaveLoad {
	public static Stars instance;
	
	public Rank[] ranks;
	public float starCoins;
	
	public BarView bar;
	public Text text;
	public Text numberText;
	public GameObject earnAnim;
	public GameObject view;
	
	public AudioSource sound;
	
	[HideInInspector]
	public int rank, stars;

	private float lastStars;
	
	private bool loaded = false;
	
	public int factor = 10;
	
	void Awake () {
		instance = this;
		for (int i = 0; i < ranks.Length; i++) {
			// Cap = (int)(5 + (i+1)*(i/4+1)) * factor. With factor 10, rank 0 gets (int)(6) * 10 =
			// 60 and rank 3 gets (int)(12) * 10 = 120.
			ranks[i].maxStars = (int)(5 + (i+1)*((float)i/4.0f+1))*factor;
		}
	}

	bool dirt = true;

	public override void Update () {
		base.Update();
		if (dirt) {
			numberText.text = rank.ToString ();
			text.text = stars + "/" + ranks[rank].maxStars; 
			bar.Build (getPercent ());
			bar.gameObject.SetActive (false);
			bar.gameObject.SetActive (true);
			dirt = false;
		}
	}

	public override void save () {
		if (!loaded) return;
		
		SecurePrefs.instance.set("stars-int", stars);
		SecurePrefs.instance.set ("rank", rank);
	}

	public override void load () {
		rank = SecurePrefs.instance.getInt ("rank", 1);
		
		if (!SecurePrefs.instance.hasKey("stars-int")) {
			// With no "stars-int" key, the float "stars" key is scaled by factor, so 2.5 becomes
			// 25.
			stars = Mathf.FloorToInt (SecurePrefs.instance.getFloat ("stars", 0)*factor);
		} else {
			stars = SecurePrefs.instance.getInt ("stars-int", 0);
		}
		
		lastStars = stars;
		dirt = true;
		loaded = true;
	}

	public int getStars (bool special, int value) {
		// Counts whole starCoins units, then multiplies by factor. Special values are used as they
		// are; others go through Money.getCoins first. With a value of 250 and starCoins 100, the
		// result is 2 * 10 = 20.
		if (special) return Mathf.FloorToInt (value / starCoins)*factor;
		return Mathf.FloorToInt (Money.getCoins (value) / starCoins)*factor;
	}

	public Rank getRank () {
		return ranks[rank];
	}

	public float getPercent () {
		return (float)stars/ranks[rank].maxStars;
	}

	public void addStars (int n, string name) {
		if (rank == ranks.Length-1) return;
		
		stars += n;
		bool rankUp = false;
		// Carries the overflow into the next ranks. With a cap of 60 and 50 stars, adding 30 gives
		// 80, then 20 stars at the next rank. lastStars follows the remainder.
		while (stars >= ranks[rank].maxStars && rank < ranks.Length-1) {
			stars -= ranks[rank].maxStars;
			lastStars = stars;
			rank = rank+1;
			rankUp = true;
		}
		
		if (rank == ranks.Length-1) stars = ranks[rank].maxStars;
		
		if (rankUp) {
			MsgManager.show (TextLang.get ("rank_up"), false);
			sound.Play();
			SocialController.instance.sendEvent ("YOUR_RANK_UP_EVENT_ID", 1);
			Analytics.LogLevel(rank);
		}
		
		// Only the gain since the last report counts. After a rank-up, lastStars already equals
		// the remainder, so this branch runs only if stars was pinned to the last rank's cap.
		if (stars - lastStars >= 1f) {
			earnAnim.SetActive(true);
			SocialController.instance.sendEvent ("YOUR_EARN_XP_EVENT_ID", (uint)(stars - lastStars));
			lastStars = stars;
			Analytics.LogEventFloat("Earn_XP", name, n);
		}
		dirt = true;
	}

	public void show () {
		// The view stays hidden while a multiplayer battle is active.
		view.SetActive (!MultiplayerBattleManager.instance.active);
	}

	public void hide () {
		view.SetActive (false);
	}

	public void hint () {
		MsgManager.show (TextLang.get ("xp_hint"), true);
	}
}
