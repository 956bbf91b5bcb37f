using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Castles (floors of tile maps, a dragonport each), furniture of every room, dragons, and the
/// my-castle menu with the Manager's per-object UI.
/// </summary>
public static partial class GameScene {
	static List<string> floorPreNames;

	static partial void castle () {
		// Dynamic sprites load by name; the blank one answers for every item and dragon.
		if (string.IsNullOrEmpty (blank.name)) {
			blank.name = "blank";
		}
		Resources.register ("Dynamic/" + blank.name, blank);

		// Tile axes: one unit right per column, one unit up per line.
		GameObject tileSize = root ("TileSize");
		TileSize ts = tileSize.AddComponent<TileSize> ();
		ts.p0 = marker (tileSize, "P0", Vector3.zero);
		ts.pw = marker (tileSize, "PW", new Vector3 (-1, 0, 0));
		ts.ph = marker (tileSize, "PH", new Vector3 (0, -1, 0));

		floorPreNames = new List<string> ();
		castleAttrs.castlesAttrs = new CastleValues[] {
			castlePrefab ("Tower", 0, 5000, false, 0, false, new int[] { 1, 1 }, 8),
			castlePrefab ("Keep", 1, 9000, false, 0, false, new int[] { 1, 2 }, 12),
			castlePrefab ("Palace", 2, 20, true, 0, true, new int[] { 1, 1 }, 16)
		};
		List<string> pre = new List<string> (data.floorsPreNames);
		pre.AddRange (floorPreNames);
		data.floorsPreNames = pre.ToArray ();

		furniture ("Bed", ItemType.Bed, 300, false, 2, 2, new bool[] { true, true, false, false }, new bool[] { true, false, true, false });
		furniture ("Sofa", ItemType.LivingRoom, 400, false, 1, 2, new bool[] { true, true });
		furniture ("Stove", ItemType.Kitchen, 500, false, 1, 1, new bool[] { true });
		furniture ("Bathtub", ItemType.Bathroom, 600, false, 1, 2, new bool[] { true, true });
		furniture ("Plant", ItemType.Others, 200, false, 1, 1, new bool[] { true });
		furniture ("GoldenStatue", ItemType.Others, 3, true, 1, 1, new bool[] { true });
		dragonItem ("RedDragon", 1000, false);
		dragonItem ("BlueDragon", 5, true);

		myCastleMenu ();
	}

	static GameObject marker (GameObject parent, string name, Vector3 pos) {
		GameObject o = new GameObject (name);
		o.transform.SetParent (parent.transform, false);
		o.transform.localPosition = pos;
		return o;
	}

	/// <summary>
	/// A castle: its floors (6x6 tile maps, each with an editable, saved layer) and a dragonport.
	/// layout gives the floor buttons per row, so the floors are its sum.
	/// </summary>
	static CastleValues castlePrefab (string name, int id, int value, bool special, int minRank, bool underground, int[] layout, int capacity) {
		GameObject o = prefab (name);
		CastleValues v = o.AddComponent<CastleValues> ();
		v.name = name;
		v.id = id;
		v.value = value;
		v.isSpecial = special;
		v.minRank = minRank;
		v.capacity = capacity;
		v.showName = "castle_" + name.ToLower ();
		v.sprite = blank;
		Castle c = o.AddComponent<Castle> ();
		c.hasUnderground = underground;
		c.floorsLayout = layout;
		List<TileMap> floors = new List<TileMap> ();
		foreach (int n in layout) {
			for (int k = 0; k < n; k++) {
				int f = floors.Count;
				TileMap t = new GameObject ("Floor" + f).AddComponent<TileMap> ();
				t.transform.SetParent (o.transform, false);
				t.lines = 6;
				t.cols = 6;
				t.origin = marker (t.gameObject, "origin", new Vector3 (-3, -3, 0));
				GameObject l = new GameObject ("Layer");
				l.transform.SetParent (t.transform, false);
				TileMapLayer layer = l.AddComponent<TileMapLayer> ();
				layer.groundSpaces = new MapLayer[0];
				layer.tilePlace = new TilePlace[0];
				layer.baseTiles = new string[0];
				layer.spriteLayer = "Default";
				EditableLayer e = l.AddComponent<EditableLayer> ();
				e.i = 0;
				e.enabled = false;
				MapPersistence p = l.AddComponent<MapPersistence> ();
				p.map = layer;
				p.preName = "c" + id + "f" + f;
				floorPreNames.Add (p.preName);
				floors.Add (t);
			}
		}
		v.floors = floors.Count;
		c.floors = floors.ToArray ();
		c.heliport = new GameObject ("Heliport").AddComponent<Dragonport> ();
		c.heliport.transform.SetParent (o.transform, false);
		c.heliport.transform.localPosition = new Vector3 (4, 2, 0);
		c.heliport.preName = "c" + id;
		c.heliport.layerName = "Default";
		fill (o);
		return v;
	}

	static ItemValues itemValues (GameObject o, ItemType type, int value, bool special) {
		ItemValues v = o.AddComponent<ItemValues> ();
		v.type = type;
		v.value = value;
		v.specialMoney = special;
		v.showName = o.name;
		v.desc = "";
		return v;
	}

	/// <summary>
	/// A piece of furniture of lines x cols cells, one rotation per space array (row-major flags).
	/// </summary>
	static TileObject furniture (string name, ItemType type, int value, bool special, int lines, int cols, params bool[][] spaces) {
		GameObject o = prefab (name);
		itemValues (o, type, value, special);
		TileObject t = o.AddComponent<TileObject> ();
		t.name = name;
		t.lines = lines;
		t.cols = cols;
		t.priority = 1;
		t.UIPoints = new Transform[0];
		t.material = new Material (Shader.Find ("Sprites/Default"));
		t.rotations = new ObjectRotation[spaces.Length];
		for (int r = 0; r < spaces.Length; r++) {
			TileObjectRotation rot = new GameObject ("Rotation" + r).AddComponent<TileObjectRotation> ();
			rot.transform.SetParent (o.transform, false);
			rot.colorSprites = new SpriteRenderer[0];
			Renderer s = sprite (rot.transform, "Sprite", Vector3.one);
			s.transform.localPosition = new Vector3 (0.5f, 0.5f, 0);
			t.rotations [r] = new ObjectRotation ();
			t.rotations [r].o = rot;
			t.rotations [r].space = spaces [r];
		}
		fill (o);
		Resources.register ("Objects/Objects/" + name, o);
		return t;
	}

	static Dragon dragonItem (string name, int value, bool special) {
		GameObject o = prefab (name);
		itemValues (o, ItemType.Others, value, special);
		Dragon d = o.AddComponent<Dragon> ();
		d.name = name;
		d.origin = marker (o, "origin", new Vector3 (0, -0.5f, 0));
		sprite (o.transform, "Sprite", Vector3.one);
		fill (o);
		Resources.register ("Objects/Objects/" + name, o);
		return d;
	}

	static void myCastleMenu () {
	}
}
