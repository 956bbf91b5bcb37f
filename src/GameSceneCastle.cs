/*
 * Builds the castle side of the game scene in code at startup. It makes eight castle prefabs, each
 * with its floor tile maps and a dragonport, then six pieces of furniture and two dragons
 * registered under Objects/Objects/NAME, then the my-castle menu wired to the root Manager and the
 * camera. castle runs castlePrefab for every castle first, which fills the shared floorPreNames
 * list, and only afterwards appends those names to data.floorsPreNames. The menu's lists refer to
 * the furniture, dragons and castles by the same names they were built under. myCastleMenu finds
 * the MainCamera and Manager roots by name, so both must already be in roots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Castles (floors of tile maps, a dragonport each), furniture of every room, dragons, and the
/// my-castle menu with the Manager's per-object UI.
/// </summary>
public static partial class GameScene {
	/// <summary>
	/// Storage-name prefixes of every castle floor, filled by castlePrefab in castle order (c0f0
	/// and c0f1 for the Tower, then c1f0, and so on) and then appended to data.floorsPreNames.
	/// </summary>
	static List<string> floorPreNames;

	static partial void castle () {
		// Dynamic sprites load by name; the blank one answers for every item and dragon.
		if (string.IsNullOrEmpty (blank.name)) {
			// Without a name the registered path would be just "Dynamic/", so the sprite is given
			// one first.
			blank.name = "blank";
		}
		Resources.register ("Dynamic/" + blank.name, blank);

		// Tile axes: one unit right per column, one unit up per line.
		GameObject tileSize = root ("TileSize");
		// The three markers are children of TileSize, so their positions are local to it; pw and
		// ph each lie one unit from p0, which sets the one-unit cell.
		TileSize ts = tileSize.AddComponent<TileSize> ();
		ts.p0 = marker (tileSize, "P0", Vector3.zero);
		ts.pw = marker (tileSize, "PW", new Vector3 (-1, 0, 0));
		ts.ph = marker (tileSize, "PH", new Vector3 (0, -1, 0));

		// Created here, before the castle array below, because each castlePrefab call adds its
		// floors' names to it.
		floorPreNames = new List<string> ();
		// Array index equals each castle's id, 0 to 7, and myCastleMenu builds the castle list
		// names in this order. A castle's floor count is the sum of its layout, so the Keep's { 1,
		// 2 } gives three floors.
		castleAttrs.castlesAttrs = new CastleValues[] {
			castlePrefab ("Tower", 0, 5000, false, 0, false, new int[] { 1, 1 }, 8),
			castlePrefab ("Keep", 1, 9000, false, 0, false, new int[] { 1, 2 }, 12),
			castlePrefab ("Palace", 2, 20, true, 0, true, new int[] { 1, 1 }, 16),
			castlePrefab ("Manor", 3, 12000, false, 0, false, new int[] { 1, 1 }, 10),
			castlePrefab ("Fort", 4, 15000, false, 0, false, new int[] { 1, 2 }, 12),
			castlePrefab ("Bastion", 5, 40, true, 0, false, new int[] { 1, 2 }, 14),
			castlePrefab ("Fortress", 6, 25000, false, 0, true, new int[] { 1, 2 }, 18),
			castlePrefab ("Citadel", 7, 60, true, 0, true, new int[] { 2, 2 }, 20)
		};
		// Earlier names keep their places and the castle floor names follow, as [..., c0f0, c0f1,
		// c1f0, ...]; this runs after every castlePrefab call so that no floor is left out.
		List<string> pre = new List<string> (data.floorsPreNames);
		pre.AddRange (floorPreNames);
		data.floorsPreNames = pre.ToArray ();

		// The Bed has two rotations of its 2x2 cells: the first occupies cells 0 and 1 (its top
		// line), the second cells 0 and 2 (its first column).
		furniture ("Bed", ItemType.Bed, 300, false, 2, 2, new bool[] { true, true, false, false }, new bool[] { true, false, true, false });
		furniture ("Sofa", ItemType.LivingRoom, 400, false, 1, 2, new bool[] { true, true });
		furniture ("Stove", ItemType.Kitchen, 500, false, 1, 1, new bool[] { true });
		furniture ("Bathtub", ItemType.Bathroom, 600, false, 1, 2, new bool[] { true, true });
		furniture ("Plant", ItemType.Others, 200, false, 1, 1, new bool[] { true });
		furniture ("GoldenStatue", ItemType.Others, 3, true, 1, 1, new bool[] { true });
		dragonItem ("RedDragon", 1000, false);
		dragonItem ("BlueDragon", 5, true);

		// Runs last, because its lists name the furniture, dragons and castles built above.
		myCastleMenu ();
	}

	/// <summary>
	/// Creates an empty child at pos in the parent's local space; passing false to SetParent keeps
	/// pos as the local position rather than preserving a world position.
	/// </summary>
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
		// The Tower, for example, gets the key castle_tower.
		v.showName = "castle_" + name.ToLower ();
		v.sprite = blank;
		Castle c = o.AddComponent<Castle> ();
		c.hasUnderground = underground;
		c.floorsLayout = layout;
		List<TileMap> floors = new List<TileMap> ();
		// Floors are numbered across all rows in order, and f is the count before each floor is
		// added, so the Citadel's { 2, 2 } gives Floor0 to Floor3.
		foreach (int n in layout) {
			for (int k = 0; k < n; k++) {
				int f = floors.Count;
				TileMap t = new GameObject ("Floor" + f).AddComponent<TileMap> ();
				t.transform.SetParent (o.transform, false);
				t.lines = 6;
				t.cols = 6;
				// The origin at (-3, -3) is half of the 6-cell width and height away from the
				// floor's centre.
				t.origin = marker (t.gameObject, "origin", new Vector3 (-3, -3, 0));
				GameObject l = new GameObject ("Layer");
				l.transform.SetParent (t.transform, false);
				TileMapLayer layer = l.AddComponent<TileMapLayer> ();
				layer.groundSpaces = new MapLayer[0];
				layer.tilePlace = new TilePlace[0];
				layer.baseTiles = new string[0];
				layer.spriteLayer = "Default";
				// The editable layer starts disabled, with index 0.
				EditableLayer e = l.AddComponent<EditableLayer> ();
				e.i = 0;
				e.enabled = false;
				MapPersistence p = l.AddComponent<MapPersistence> ();
				p.map = layer;
				// The prefix is unique per castle and floor, for example c1f2 for the Keep's third
				// floor; the same string is added to floorPreNames.
				p.preName = "c" + id + "f" + f;
				floorPreNames.Add (p.preName);
				floors.Add (t);
			}
		}
		// The count on the values and the TileMap array on the Castle both come from the same
		// list, so they always agree.
		v.floors = floors.Count;
		c.floors = floors.ToArray ();
		c.heliport = new GameObject ("Heliport").AddComponent<Dragonport> ();
		c.heliport.transform.SetParent (o.transform, false);
		c.heliport.transform.localPosition = new Vector3 (4, 2, 0);
		// The port's prefix is c plus the id, the same stem its castle's floors use, for example
		// c1 for the Keep.
		c.heliport.preName = "c" + id;
		c.heliport.layerName = "Default";
		fill (o);
		return v;
	}

	/// <summary>
	/// Adds an ItemValues carrying the shop fields. The description key is the name plus _desc, so
	/// the Bed's is Bed_desc; the sprite is not set here.
	/// </summary>
	static ItemValues itemValues (GameObject o, ItemType type, int value, bool special) {
		ItemValues v = o.AddComponent<ItemValues> ();
		v.type = type;
		v.value = value;
		v.specialMoney = special;
		v.showName = o.name;
		v.desc = o.name + "_desc";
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
		// Each furniture prefab gets its own material instance.
		t.material = new Material (Shader.Find ("Sprites/Default"));
		// One rotation is made per space array; the Sofa's 1x2 has one array of two flags.
		t.rotations = new ObjectRotation[spaces.Length];
		for (int r = 0; r < spaces.Length; r++) {
			TileObjectRotation rot = new GameObject ("Rotation" + r).AddComponent<TileObjectRotation> ();
			rot.transform.SetParent (o.transform, false);
			rot.colorSprites = new SpriteRenderer[0];
			Renderer s = sprite (rot.transform, "Sprite", Vector3.one);
			// The sprite is shifted half a unit along both x and y within its rotation.
			s.transform.localPosition = new Vector3 (0.5f, 0.5f, 0);
			t.rotations [r] = new ObjectRotation ();
			t.rotations [r].o = rot;
			t.rotations [r].space = spaces [r];
		}
		fill (o);
		// Registered under the same name that the items list in myCastleMenu uses.
		Resources.register ("Objects/Objects/" + name, o);
		o.SetActive (true);
		return t;
	}

	static Dragon dragonItem (string name, int value, bool special) {
		GameObject o = prefab (name);
		itemValues (o, ItemType.Others, value, special);
		Dragon d = o.AddComponent<Dragon> ();
		d.name = name;
		// The dragon's origin marker sits half a unit below its centre.
		d.origin = marker (o, "origin", new Vector3 (0, -0.5f, 0));
		sprite (o.transform, "Sprite", Vector3.one);
		fill (o);
		Resources.register ("Objects/Objects/" + name, o);
		// As a prefab asset it is active, so its clones wake where they are put.
		o.SetActive (true);
		return d;
	}

	/// <summary>
	/// The my-castle menu: floor buttons, the items to drag onto the floor, the owned castles, the
	/// dragons; and the Manager's UI for the selected object (rotate, colours, remove).
	/// </summary>
	static void myCastleMenu () {
		GameObject menu = menus.myCastleMenu;
		// The camera eases toward drags and moves; with no smoothing set it divides by zero.
		MainCamera cam = roots.Find (o => o.name == "MainCamera").GetComponent<MainCamera> ();
		cam.sensitivity = 0.05f;
		cam.dragSmooth = 4;
		cam.moveSmooth = 4;
		// The screen manager goes on the menu object itself, with editMenu set to true.
		menu.AddComponent<CastleScreenManager> ().editMenu = true;
		Manager manager = roots.Find (o => o.name == "Manager").GetComponent<Manager> ();
		// ~0 sets every bit of the layer mask, so clicks on any layer are taken.
		manager.clickLayer = ~0;
		manager.border = 1;

		// Templates is hidden at once, so the row and button bases built under it stay out of
		// view; FloorButtons receives them as ListBase and buttonBase.
		GameObject templates = ui<RectTransform> (menu, "Templates").gameObject;
		templates.SetActive (false);

		MyCastleManager my = ui<MyCastleManager> (menu, "MyCastle");
		my.manager = manager;
		my.floorButtons = ui<FloorButtons> (my.gameObject, "FloorButtons");
		my.floorButtons.ListBase = ui<RectTransform> (templates, "FloorRow").gameObject;
		FloorButton floor = ui<FloorButton> (templates, "FloorButton");
		floor.myCastle = my;
		floor.text = text (floor.gameObject, "FloorButtonText", "");
		// Every floor button shares the group floors, while the two tab buttons below share
		// my_castle_tabs.
		selectButton (floor.gameObject, "floors");
		my.floorButtons.buttonBase = floor.gameObject;

		// button receives the MyCastle object and the method name showItems; the result then gets
		// a SelectButton and is stored as the items tab.
		my.itemsButton = selectButton (button (my.gameObject, "ItemsButton", "items", my.gameObject, "showItems"), "my_castle_tabs");
		my.castlesButton = selectButton (button (my.gameObject, "CastlesButton", "castles", my.gameObject, "showCastles"), "my_castle_tabs");

		// Items: every piece of furniture, shown while owned; a drag copy moves on controlBase.
		my.itemsView = ui<RectTransform> (my.gameObject, "ItemsView").gameObject;
		// DragBase hangs from the canvas, not from the menu, and becomes the drag item's
		// controlBase.
		GameObject dragBase = ui<RectTransform> (canvas, "DragBase").gameObject;
		my.itemsList = ui<DynamicList> (my.itemsView, "ItemsList");
		// The drag template is hidden and handed to the list as its itemBase.
		DragDropObject drag = ui<DragDropObject> (my.itemsList.gameObject, "DragItem");
		drag.m = manager;
		drag.scale = false;
		drag.baseImage = ui<Image> (drag.gameObject, "DragItemImage");
		// One world unit is 72 pixels at the camera's size, so the image matches a cell.
		drag.baseImage.rectTransform.sizeDelta = new Vector2 (72, 72);
		drag.countText = text (drag.gameObject, "DragItemCount", "");
		drag.controlBase = dragBase;
		drag.gameObject.SetActive (false);
		my.itemsList.itemBase = drag;
		// These are the six names registered by the furniture calls in castle, in the same order.
		my.itemsList.names = new string[] { "Bed", "Sofa", "Stove", "Bathtub", "Plant", "GoldenStatue" };
		my.itemsList.space = 10;

		my.castlesView = ui<RectTransform> (my.gameObject, "CastlesView").gameObject;
		DynamicList castles = ui<DynamicList> (my.castlesView, "CastlesList");
		CastleSelectItem castleItem = ui<CastleSelectItem> (castles.gameObject, "CastleSelectItem");
		castleItem.nameText = text (castleItem.gameObject, "CastleSelectName", "");
		castleItem.image = ui<Image> (castleItem.gameObject, "CastleSelectImage");
		castleItem.floorsText = text (castleItem.gameObject, "CastleSelectFloors", "");
		castleItem.limitText = text (castleItem.gameObject, "CastleSelectLimit", "");
		castleItem.selectedView = ui<Image> (castleItem.gameObject, "CastleSelected").gameObject;
		castleItem.selectColor = Color.yellow;
		castleItem.gameObject.SetActive (false);
		castles.itemBase = castleItem;
		// One entry per castle, in castlesAttrs order, so this depends on castle having filled
		// that array first.
		castles.names = new string[castleAttrs.castlesAttrs.Length];
		for (int i = 0; i < castles.names.Length; i++) {
			castles.names [i] = castleAttrs.castlesAttrs [i].name;
		}
		castles.space = 10;

		// Dragons: a show button opens the list, hide closes it, remove empties the port.
		DragonsViewManager dragons = ui<DragonsViewManager> (my.gameObject, "DragonsView");
		dragons.buttonsView = ui<RectTransform> (dragons.gameObject, "DragonButtons").gameObject;
		dragons.showButton = button (dragons.buttonsView, "DragonsShow", "dragons", dragons.gameObject, "show");
		dragons.view = ui<RectTransform> (dragons.gameObject, "DragonsPanel").gameObject;
		dragons.hideButton = button (dragons.gameObject, "DragonsHide", "hide", dragons.gameObject, "hide");
		dragons.removeButton = button (dragons.view, "DragonRemove", "remove", dragons.gameObject, "remove");
		DynamicList dragonList = ui<DynamicList> (dragons.view, "DragonsList");
		DragonSelectItem dragonItem = ui<DragonSelectItem> (dragonList.gameObject, "DragonSelectItem");
		dragonItem.nameText = text (dragonItem.gameObject, "DragonSelectName", "");
		dragonItem.image = ui<Image> (dragonItem.gameObject, "DragonSelectImage");
		dragonItem.selectedView = ui<Image> (dragonItem.gameObject, "DragonSelected").gameObject;
		dragonItem.activeView = ui<Image> (dragonItem.gameObject, "DragonActive").gameObject;
		dragonItem.quantityView = ui<Image> (dragonItem.gameObject, "DragonQuantity").gameObject;
		dragonItem.quantityText = text (dragonItem.quantityView, "DragonQuantityText", "");
		dragonItem.gameObject.SetActive (false);
		dragonList.itemBase = dragonItem;
		// The same names as the two dragonItem calls.
		dragonList.names = new string[] { "RedDragon", "BlueDragon" };
		dragonList.space = 10;

		// The selected object's buttons, moved to it by Manager.setSelect.
		manager.UIArea = ui<RectTransform> (menu, "ObjectUIArea");
		// The single per-object UI holds the rotate, colours and remove buttons; it starts hidden.
		TileObjectUI objectUI = ui<TileObjectUI> (manager.UIArea.gameObject, "ObjectUI");
		manager.rotateButton = button (objectUI.gameObject, "RotateButton", "rotate", manager.gameObject, "rotateSelect");
		manager.colorsButton = button (objectUI.gameObject, "ColorsButton", "colors", manager.gameObject, "showColors");
		button (objectUI.gameObject, "RemoveButton", "remove", manager.gameObject, "removeSelect");
		manager.colorsMenu = ui<RectTransform> (objectUI.gameObject, "ColorsMenu").gameObject;
		// Five colour values, one button each, named Color0 to Color4; each button's value is
		// passed along with colorSelect.
		int[] colors = { 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00 };
		for (int i = 0; i < colors.Length; i++) {
			button (manager.colorsMenu, "Color" + i, "", manager.gameObject, "colorSelect", colors [i]);
		}
		// Both the colours menu and the object UI start hidden.
		manager.colorsMenu.SetActive (false);
		objectUI.gameObject.SetActive (false);
		manager.UIObjects = new TileObjectUI[] { objectUI };
	}

	/// <summary>
	/// Adds a SelectButton of the given group with a child border image named after the object plus
	/// Border, for example ItemsButtonBorder, hidden at the start.
	/// </summary>
	static SelectButton selectButton (GameObject o, string group) {
		SelectButton b = o.AddComponent<SelectButton> ();
		b.groupName = group;
		b.borderImage = ui<Image> (o, o.name + "Border").gameObject;
		b.borderImage.SetActive (false);
		return b;
	}
}
