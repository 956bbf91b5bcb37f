/*
 * Runs a 24-hour in-game clock that advances speed hours per second, with a day counter that rises
 * on each wrap past 24. Both are saved to SecurePrefs, but only after load has run. A night value
 * eases toward 1 during the night and is published as _Night. The static getters read the single
 * instance set in Awake.
 */
using UnityEngine;

public class TimeSystem : SaveLoad {
	public float speed;
	
	static TimeSystem t;
	float time;
	float night;
	
	int day;
	
	bool loaded = false;
	
	void Awake () {
		t = this;
		// 6:00 is the default. load keeps it when nothing is saved, because the current value is
		// passed as the fallback.
		time = 6.0f;
	}

	void FixedUpdate () {
		// Each fixed step closes a tenth of the gap, so the shader's night level changes
		// gradually.
		night += ((isNight () ? 1 : 0) - night)/10f;
	}

	public override void Update () {
		base.Update();
		
		// For example, at 23.9 with a step of 0.2, day goes up and time wraps to 0.1.
		if (time + speed*Time.deltaTime > 24f) day++;
		
		time = Mathf.Repeat (time + speed*Time.deltaTime, 24f);
		
		Shader.SetGlobalFloat ("_Night", night);
	}

	public static float getTime () {
		return t.time;
	}
	
	public static int getDay () {
		return t.day;
	}

	public static float getTimeFactor () {
		return t.time/24f;
	}
	
	public static bool isNight () {
		// Night covers times before 5:00 and after 19:00.
		return t.time < 5f || t.time > 19f;
	}

	/// <summary>
	/// Takes seconds; seconds are zero-padded, so 65 gives "1:05".
	/// </summary>
	public static string getFormatedTime (int totalSeconds) {
		int minutes = totalSeconds/60;
		int seconds = totalSeconds%60;
		return (minutes)+":"+seconds.ToString("00");
	}

	public override void save () {
		if (!loaded) return;
		
		SecurePrefs.instance.set("time", time);
		SecurePrefs.instance.set("day", day);
	}

	public override void load () {
		time = SecurePrefs.instance.getFloat ("time", time);
		day = SecurePrefs.instance.getInt ("day", day);
		
		loaded = true;
	}
}
