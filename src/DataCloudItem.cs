/*
 * build stores the PlayerInfo and shows its name, and view later hands that same info to
 * MultiplayerSocial.startViewUser.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataCloudItem : MonoBehaviour {
	public Text nameText;

	PlayerInfo info = null;

	public void build(PlayerInfo info) {
		this.info = info;
		nameText.text = info.name;
	}

	public void view() {
		MultiplayerSocial.instance.startViewUser(info);
	}
}
