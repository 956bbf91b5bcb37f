/*
 * Shows a discovery screen when a monster's know flag changes. Start snapshots every flag. Every
 * fifth Update, while the screen is hidden, the first changed flag is copied back, shown and
 * logged. Only one change is handled per check, and any others wait until the screen closes.
 */
using UnityEngine;

public class MonsterFoundManager : MonoBehaviour {
	public GameObject screen;
	public MonsterView monsterView;
	bool[] lastKnow;

	void Start () {
		lastKnow = new bool[MonsterAttrs.attrs.monstersAttrs.Length];
		for (int i = 0; i < lastKnow.Length; i++) {
			lastKnow [i] = MonsterAttrs.attrs.monstersAttrs [i].know;
		}
	}

	int delayIteration;
	static int delay = 5;
	void Update () {
		if (MultiplayerSocial.instance.isView ()) return;
		// Runs on counter values 0, 5, 10 and so on; in view mode the counter does not advance.
		if (delayIteration++ % delay != 0) {
			return;
		}
		if (!screen.activeSelf) {
			for (int i = 0; i < lastKnow.Length; i++) {
				if (lastKnow [i] != MonsterAttrs.attrs.monstersAttrs [i].know) {
					lastKnow [i] = MonsterAttrs.attrs.monstersAttrs [i].know;
					screen.SetActive (true);
					monsterView.Build (MonsterAttrs.attrs.monstersAttrs [i].name);
					Analytics.LogEvent ("Monster_discovered", MonsterAttrs.attrs.monstersAttrs [i].section.ToString (), MonsterAttrs.attrs.monstersAttrs [i].name, 0);
					break;
				}
			}
		}

	}
}
