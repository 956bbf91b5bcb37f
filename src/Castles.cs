using System.IO;
using UnityEngine;

/// <summary>
/// The player's current castle (slot 0) and a second castle built from another player's data
/// (slot 1, the opponent in an online battle). Each castle is the object of its CastleValues in
/// CastleAttrs, cloned into the slot's place.
/// </summary>
public class Castles : SaveLoad {
	public Transform[] places;

	/// <summary>
	/// The CastleValues.id of the castle in each slot; -1 while the slot is empty.
	/// </summary>
	[HideInInspector]
	public int[] actualCastle = new int[] { -1, -1 };

	Castle[] shown = new Castle[2];
	bool visible;
	bool edit;
	bool baking;
	bool loaded;

	CastleValues values (int id) {
		foreach (CastleValues v in CastleAttrs.attrs.castlesAttrs) {
			if (v.id == id) {
				return v;
			}
		}
		return null;
	}

	/// <summary>
	/// Clones the slot's castle on first use; it stays hidden until the castle is shown.
	/// </summary>
	Castle build (int slot) {
		CastleValues v = values (actualCastle [slot]);
		if (shown [slot] == null && v != null) {
			GameObject o = (GameObject) Instantiate (v.gameObject, places [slot], false);
			o.transform.localPosition = Vector3.zero;
			shown [slot] = o.GetComponent<Castle> ();
			o.SetActive (slot == 0 && visible);
			if (o.activeSelf) {
				show ();
			}
		}
		return shown [slot];
	}

	void show () {
		Castle c = get ();
		if (c != null) {
			c.gameObject.SetActive (true);
			if (edit) {
				c.toEditMenu ();
			} else {
				c.toMainMenu ();
			}
		}
	}

	public Castle get () {
		return build (0);
	}

	public CastleValues getAttrs () {
		return values (actualCastle [0]);
	}

	public void set (int id) {
		clearCastle ();
		actualCastle [0] = id;
		bakeCastle ();
		if (visible) {
			show ();
		}
	}

	public void toMainMenu () {
		visible = true;
		edit = false;
		show ();
	}

	public void toEditMenu () {
		visible = true;
		edit = true;
		show ();
	}

	public void hideCastle () {
		visible = false;
		if (shown [0] != null) {
			shown [0].gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Destroyed at once, so its floors save before the caller switches to other data.
	/// </summary>
	public void clearCastle () {
		if (shown [0] != null) {
			DestroyImmediate (shown [0].gameObject);
			shown [0] = null;
		}
	}

	/// <summary>
	/// With no renderer to rebuild, a bake ends once every shown castle has finished loading its
	/// new parts.
	/// </summary>
	public void bakeCastle () {
		baking = true;
	}

	public bool bakeFinished () {
		foreach (Castle c in shown) {
			if (c != null && c.gameObject.activeInHierarchy && !c.loaded ()) {
				return !baking;
			}
		}
		baking = false;
		return true;
	}

	/// <summary>
	/// The castle id, then each floor's placed items in MapPersistence's binary record format; with
	/// no castle, the id -1 alone.
	/// </summary>
	public void toBinary (BinaryWriter w) {
		w.Write (actualCastle [0]);
		if (get () == null) {
			return;
		}
		foreach (MapPersistence p in get ().GetComponentsInChildren<MapPersistence> (true)) {
			p.save ();
			MapPersistence.toBinary (w, p.preName);
		}
	}

	/// <summary>
	/// Builds the castle written by toBinary into the slot, with its saved parts switched off so it
	/// neither loads nor saves the player's own data, and its items not selectable; null or the
	/// empty castle (-1) leaves the slot empty.
	/// </summary>
	public void setSecCastle (int slot, BinaryReader data) {
		if (shown [slot] != null) {
			DestroyImmediate (shown [slot].gameObject);
			shown [slot] = null;
		}
		actualCastle [slot] = -1;
		if (data == null) {
			return;
		}
		actualCastle [slot] = data.ReadInt32 ();
		Castle c = build (slot);
		if (c == null) {
			return;
		}
		c.gameObject.SetActive (true);
		foreach (SaveLoad s in c.GetComponentsInChildren<SaveLoad> (true)) {
			s.enabled = false;
		}
		foreach (MapPersistence p in c.GetComponentsInChildren<MapPersistence> (true)) {
			int n = data.ReadInt32 ();
			for (int k = 0; k < n; k++) {
				TileObject o = ItemsAttrs.get (data.ReadString ()).o.GetComponent<TileObject> ();
				int x = data.ReadInt16 ();
				int y = data.ReadInt16 ();
				int rotation = data.ReadByte ();
				Color color = new Color32 (data.ReadByte (), data.ReadByte (), data.ReadByte (), 255);
				if (p.map.validObject (o, y, x, rotation)) {
					TileObject tile = Instantiate (o.gameObject).GetComponent<TileObject> ();
					tile.canSelect = false;
					tile.setBaseColor (color);
					p.map.placeObject (tile, y, x, rotation);
				}
			}
		}
		c.toMainMenu ();
		bakeCastle ();
	}

	public override void save () {
		if (!loaded) {
			return;
		}
		SecurePrefs.instance.set ("actual_castle=", actualCastle [0]);
	}

	public override void load () {
		int id = SecurePrefs.instance.getInt ("actual_castle=", -1);
		if (id != actualCastle [0]) {
			clearCastle ();
			actualCastle [0] = id;
		}
		loaded = true;
		if (visible) {
			show ();
		}
	}
}
