/*
 * Feeds the sibling LockedView. A locked map uses its minRank, and an unlocked map uses -1, so any
 * rank of -1 or more passes. go refuses only when the map is locked and the rank is too low;
 * otherwise it opens the map menu.
 */
using UnityEngine;

public class MapLock : MonoBehaviour {
	public string mapName;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnEnable () {
		if(Globals.maps.isLocked(mapName)) {
			GetComponent<LockedView>().rank = Globals.maps.get(mapName).minRank;
		}
		else {
			GetComponent<LockedView>().rank = -1;
		}
	}

	public void go() {
		if(Stars.instance.rank < Globals.maps.get(mapName).minRank && Globals.maps.isLocked(mapName)) {
			MsgManager.show(TextLang.get("need_rank"), true);
			return;
		}
		MenuManager.instance.goMapMenu(mapName);
	}

	public void commingSoon() {
		MsgManager.show(TextLang.get("map_coming_soon"), true);
	}
}
