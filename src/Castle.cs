using UnityEngine;

/// <summary>
/// A castle's object: its floors, each a TileMap whose layer carries an EditableLayer and a
/// MapPersistence, and its dragonport. floorsLayout gives the floor buttons per row.
/// </summary>
public class Castle : MonoBehaviour {
	public bool hasUnderground;
	public int[] floorsLayout;
	public Dragonport heliport;
	public TileMap[] floors;

	int floor;
	bool edit;

	public bool hasDragonport () {
		return heliport != null;
	}

	public Dragon getDragon () {
		return heliport == null ? null : heliport.get ();
	}

	/// <summary>
	/// Every floor shown and none editable.
	/// </summary>
	public void toMainMenu () {
		edit = false;
		setFloor (floor);
	}

	public void toEditMenu () {
		edit = true;
		setFloor (floor);
	}

	/// <summary>
	/// f is the running index of FloorButtons; while editing only floor f shows, its layer
	/// registered as the editable one. Every floor shares that one registry slot, so all floors are
	/// turned off before floor f is turned on.
	/// </summary>
	public void setFloor (int f) {
		floor = f;
		for (int i = 0; i < floors.Length; i++) {
			floors [i].gameObject.SetActive (!edit || i == f);
			floors [i].GetComponentInChildren<EditableLayer> (true).enabled = false;
		}
		floors [f].GetComponentInChildren<EditableLayer> (true).enabled = edit;
	}

	public bool loaded () {
		foreach (TileMap t in floors) {
			if (t.gameObject.activeInHierarchy && !t.loaded ()) {
				return false;
			}
		}
		return getDragon () == null || getDragon ().loaded ();
	}
}
