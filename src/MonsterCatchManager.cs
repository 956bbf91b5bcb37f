/*
 * Runs a catch battle while screen is active. startHunt freezes Time.timeScale, so all timing uses
 * unscaled time. start seeds the bars, size and battle value from the monster's attributes and the
 * current weapon, and nextRound sets both bars moving. A click stops them and opens an interval;
 * after intervalDuration, endInterval applies the bar difference to battleValue and starts the
 * next round. When battleValue reports win or lose, endHunt shows the result, and endDuration
 * later finish restores time, records the outcome and hides the screen. The single timer t is
 * reused for the start delay, the interval and the end phase.
 */
using UnityEngine;

public class MonsterCatchManager : MonoBehaviour {
	/// <summary>
	/// Instance set in Awake; the static methods all go through it.
	/// </summary>
	static MonsterCatchManager f;
	public GameObject screen;
	public MonsterView monsterView;
	public WeaponView weaponView;
	
	public BattleMonsterSize battleMonsterSize;
	public BattleBar battleMonsterBar;
	public BattleBar battleYouBar;
	public BattleValue battleValue;
	public ValueChangeAnim valueChangeAnim;
	
	public Shake monsterShake;
	public Shake weaponShake;
	public Animator monsterSlash;
	public Animator monsterHit;

	public BattleRate rate;
	
	
	public Transform addPos;
	
	public float startDelay =  1.5f;
	public float intervalDuration = 10;
	public float endDuration = 1f;
	/// <summary>
	/// Unscaled seconds. start sets it to -startDelay, and click and endHunt reset it to 0; a
	/// negative value means the start delay is still running.
	/// </summary>
	float t;
	float fixedTime;
	
	public GameObject win;
	public GameObject loose;
	public GameObject record;

	public SoundFade lendMusic;
	
	string monsterName;
	bool end;
	bool interval;
	bool started;
	bool isWin;

	/// <summary>
	/// Counts every single-player loss, boss fights included, and is never reset in this class.
	/// </summary>
	int loses;

	/// <summary>
	/// True from startHunt until Update sees the screen hidden.
	/// </summary>
	bool hunting;

	bool special;
	string specialName;
	float specialBoost;

	void Awake () {
		f = this;
	}
	
	void Update () {
		if (screen.activeSelf) {
			Step step = TutorialManager.getStep ();

			t += Time.unscaledDeltaTime;
			// While a tutorial step has stopBattle set, t keeps advancing but nothing else runs.
			if (t < 0  || (step != null && step.stopBattle)) {
				return;
			}
			
			if (!end) {
				if (battleValue.win () || battleValue.lose ()) {
					endHunt (false);
				}
				// click resets t to 0, so the interval lasts intervalDuration (10 s by default).
				if (interval && t > intervalDuration) {
					endInterval ();
				}
			} else if (t > endDuration) {
				finish (false);
			}
			
			fixedTime += Time.unscaledDeltaTime;
			// Runs fixedUpdate once per fixedDeltaTime of unscaled time and carries the remainder.
			// For example, 0.05 s with a step of 0.02 gives two calls and carries 0.01.
			while (fixedTime > Time.fixedDeltaTime) {
				fixedUpdate ();
				fixedTime -= Time.fixedDeltaTime;
			}
		} else if (hunting) {
			hunting = false;
			Time.timeScale = 1;
			MapScreen.showButtons ();
		}
	}
	
	void fixedUpdate () {
		
	}
	
	public static void startHunt (string monsterName) {
		Time.timeScale = 0;
		f.hunting = true;
		f.monsterName = monsterName;
		f.specialName = string.Empty;
		f.specialBoost = 0;
		f.special = false;
		if (!MultiplayerBattleManager.instance.active) {
			// Outside multiplayer battles a special variant may be chosen, which fills specialName
			// and specialBoost; otherwise they stay empty and 0.
			f.special = NPCS.instance.getSpecialMonster (f.monsterName, out f.specialName, out f.specialBoost);
		}
		f.start ();
		f.nextRound ();
		f.screen.SetActive (true);
		f.win.SetActive (false);
		f.loose.SetActive (false);
		f.record.SetActive (false);
		MapScreen.hideButtons ();
	}
	
	public void start () {
		MonsterValues a = MonsterAttrs.get (monsterName);
		Weapon weapon = Globals.weapons.get ();

		if (a.rarity == 5 || special) {
			ScreenState.setMusic(lendMusic);
		}

		battleMonsterSize.start (special, a.minSize, a.maxSize, a.sizeRecord);
		battleValue.start (a.resistance, a.pullForce);
		battleYouBar.start (getWeaponMinNumber (), getWeaponMaxNumber());
		// The boost shifts both ends of the monster's range.
		battleMonsterBar.start (a.minNumber + specialBoost, a.maxNumber + specialBoost);
		weaponShake.start ();
		monsterShake.start ();
		rate.start ();
		
		monsterView.BuildBattle (monsterName, specialName, battleMonsterSize.size);
		weaponView.Build (weapon);
		
		isWin = false;
		interval = false;
		end = false;
		// This gives a 1.5 s grace period by default before Update acts or clicks count.
		t = -startDelay;
	}
	
	void updateValue (float d) {
		battleValue.addValue (d);
	}
	
	public void nextRound () {
		MonsterValues a = MonsterAttrs.get (monsterName);
		int overlapMin =  Mathf.Max ( getWeaponMinNumber (), a.minNumber);
		int overlapMax =  Mathf.Min (getWeaponMaxNumber (), a.maxNumber);
		// Both bars start at the midpoint of the overlap and move in opposite directions. For
		// example, weapon 3..9 and monster 5..12 overlap on 5..9, so both start at 7. Ranges that
		// do not overlap still yield a midpoint: 2..4 and 6..8 give max 6 and min 4, so both start
		// at 5.
		battleYouBar.play ((overlapMin + overlapMax) * 0.5f, -1);
		battleMonsterBar.play ((overlapMin + overlapMax) * 0.5f, 1);
		battleValue.play ();
	}

	public void click () {
		if (end || interval || t < 0) {
			return;
		}
		// Positive means the player's bar ended above the monster's, which counts as a hit.
		float value = battleYouBar.value - battleMonsterBar.value;
		valueChangeAnim.Animate (value, addPos.transform);

		battleMonsterBar.stop ();
		battleYouBar.stop ();
		battleValue.stop ();
		
		// The value is normalized by resistance and clamped; for example, 3 against resistance 10
		// gives 0.3. The shake never drops below 0.2.
		float d = Mathf.Clamp (value / getActualMonster (). resistance, -1, 1);

		if (value > 0) {
			monsterShake.shake(Mathf.Max(0.2f,d), 20, 1);
			switch (Globals.weapons.get ().slashAnim) {
			case 0: monsterSlash.Play ("Normal"); break;
			case 1: monsterSlash.Play ("Blue"); break;
			case 2: monsterSlash.Play ("Yellow"); break;
			case 3: monsterSlash.Play ("Fire"); break;
			}
			monsterHit.Play ("Hit");
		} else {
			weaponShake.shake(Mathf.Max(0.2f, -d), 20, 1);
		}

		rate.show (d);
		// battleValue is not changed here; endInterval recomputes the difference from the stopped
		// bars.
		t = 0;
		interval = true;
	}
	
	public void endInterval () {
		float value = battleYouBar.value - battleMonsterBar.value;
		updateValue (value);
		nextRound ();
		interval = false;
	}
	
	public void endHunt (bool isTimeout) {
		MonsterValues a = MonsterAttrs.get (monsterName);
		
		// A timeout shows no result panel. A win whose size beats sizeRecord shows the record
		// panel instead of win.
		if (isTimeout) {
			isWin = false;
		} else if (battleValue.win ()) {
			if (battleMonsterSize.size > a.sizeRecord){
				record.SetActive(true);
			} else {
				win.SetActive (true);
			}
			isWin = true;
		} else {
			loose.SetActive (true);
			isWin = false;
		}
		
		battleMonsterBar.stop ();
		battleYouBar.stop ();
		battleValue.stop ();
		t = 0;
		
		end = true;
	}
	
	/// <summary>
	/// Does nothing unless end is set. In multiplayer only a win counts, by the monster's start
	/// value. A forced single-player finish skips analytics, the catch record, stars and the loss
	/// count.
	/// </summary>
	public void finish (bool forced) {
		if (! end) {
			return;
		}
		MonsterValues a = MonsterAttrs.get (monsterName);
		Time.timeScale = 1;
		
		if (MultiplayerBattleManager.instance.active) {
			if (isWin){
				MultiplayerBattleManager.instance.addMonsterValue((int)MonsterAttrs.getStartValue(monsterName));
			}
		} else if (!forced) {
			string type = string.Empty;
			switch (a.rarity){
			case 1: type = "Common"; break;
			case 2: type = "Uncommon"; break;
			case 3: type = "Rare"; break;
			case 4: type = "Epic"; break;
			case 5: type = "Lend"; break;
			}

			if (isWin){
				if (!special){
					Analytics.LogEvent("Hunt", "Weapon", a.startValue);
					Analytics.LogEvent("Battle", "Win", type, 0);

					a.add (battleMonsterSize.size);
					Stars.instance.addStars(a.stars, a.name);
				} else {
					Analytics.LogEvent("Battle_Boss", "Win", specialName, 0);
					// Uploads are paused around each preference write, and the same pattern is
					// used for the loss hint.
					SecurePrefs.instance.disableUpload ();
					SecurePrefs.instance.set("SpecialMonsterColected: "+specialName, 1);
					SecurePrefs.instance.enableUpload();
				}
			} else {
				
				if (!special){
					Analytics.LogEvent("Battle", "Lose", type, 0);
				} else {
					Analytics.LogEvent("Battle_Boss", "Lose", specialName, 0);
				}

				loses++;
				SecurePrefs.instance.disableUpload();
				// Shown once: after at least five losses with a single available weapon and the
				// tutorial done; the need_weapon flag blocks repeats.
				if (loses >= 5 && Globals.weapons.countAvailable() == 1 && TutorialManager.isFinish()
				    && SecurePrefs.instance.getInt("need_weapon", 0) == 0)
				{
					MsgGoManager.show(TextLang.get("need_weapon"),3,1,1);
					SecurePrefs.instance.set("need_weapon", 1);
				}
				SecurePrefs.instance.enableUpload();
			}
		}

		screen.SetActive (false);
		ScreenState.resetMusic ();
		MapScreen.showButtons ();
	}
	
	/// <summary>
	/// Ends mid-round by taking the current win state and forcing end, so finish runs at once.
	/// </summary>
	public void exit (bool forced) {
		if (! screen.activeSelf) {
			return;
		}
		
		isWin = battleValue.win ();
		end = true;
		
		finish (forced);
	}
	
	public static void forceExit () {
		f.exit(true);
	}
	
	/// <summary>
	/// Refused during an interval or after the end. Type 0 moves the player range up by 2 at both
	/// ends, type 1 cuts pullForce by 25% and type 2 adds 0.5 to subResistance. The method returns
	/// true for any type.
	/// </summary>
	public static bool usePowerup (string name) {
		if (f.end || f.interval) {
			return false;
		}
		PowerupValues pv = ItemsAttrs.get (name).o.GetComponent<PowerupValues> ();
		
		if (pv.type == 0) {
			f.battleYouBar.minValue += 2;
			f.battleYouBar.maxValue += 2;
		}
		
		if (pv.type == 1) {
			f.battleValue.pullForce *= 0.75f;
		}
		
		if (pv.type == 2) {
			f.battleValue.subResistance += 0.5f;
			f.battleValue.updateSubResistance();
		}

		switch (pv.type) {
		case 0:	Analytics.LogEvent ("Use_Powerup", "Boost", 0);			break;
		case 1: Analytics.LogEvent ("Use_Powerup", "Slow", 0);			break;
		case 2: Analytics.LogEvent ("Use_Powerup", "Eshaust", 0);			break;
		}

		SocialController.instance.sendEvent ("YOUR_POWERUP_EVENT_ID", 1);

		return true;
	}
	
	public static MonsterValues getActualMonster () {
		return MonsterAttrs.get (f.monsterName);
	}

	/// <summary>
	/// Weapons have separate day and night ranges, chosen by TimeSystem.
	/// </summary>
	public int getWeaponMaxNumber () {
		Weapon w = Globals.weapons.get ();
		return TimeSystem.isNight () ? w.nightMax : w.dayMax;
	}

	public int getWeaponMinNumber () {
		Weapon w = Globals.weapons.get ();
		return TimeSystem.isNight () ? w.nightMin : w.dayMin;
	}

	public int getMonsterMinNumber () {
		return MonsterAttrs.get (monsterName).minNumber;
	}

	public int getMonsterMaxNumber () {
		return MonsterAttrs.get (monsterName).maxNumber;
	}
}
