/*
 * Builds the hunting side of the game scene in code. hunting first fills the global tables:
 * monster rarities, monsters, three weapons and two buyable maps. It then makes the bait and
 * reward-container managers and three map prefabs through map, which share one layout of water,
 * area, objects and monster spawners. Only Forest and Lake save their placements, under the names
 * listed in data.mapsPreNames. mapMenu creates the baits and cabins and gives the map menu its own
 * Manager, which takes the root Manager's values. battleScreen wires MonsterCatchManager's views,
 * and the final loop opens the click mask of every root Manager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hunting: monsters, weapons, maps, the hunting map and the multiplayer map, baits, containers,
/// the map menu and the battle screen.
/// </summary>
public static partial class GameScene {
	/// <summary>
	/// Map prefabs kept for later use; the Lake map is only registered by its path.
	/// </summary>
	static GameObject huntingMap;
	static GameObject multiplayerMap;

	static partial void hunting () {
		// Monsters: rarity 1..5, day and night, ground and water, forest, lake and legend.
		monsterAttrs.monsterRarityAttrs = new MonsterRarityAttrs[] {
			rarity (20, 1, 3, 3, 0.2f, 1, 300),
			rarity (50, 2, 4, 5, 0.3f, 2, 200),
			rarity (120, 3, 6, 8, 0.4f, 4, 100),
			rarity (300, 4, 8, 12, 0.5f, 8, 50),
			rarity (1000, 5, 10, 15, 0.6f, 20, 20)
		};
		// The Phoenix is the only monster of section Legend, and its name is the one the legend
		// tile in map uses.
		monsterAttrs.monstersAttrs = new MonsterValues[] {
			monster ("Goblin", 1, true, false, false, MonsterSection.Forest),
			monster ("Wolf", 2, true, false, false, MonsterSection.Forest),
			monster ("Bat", 2, false, true, false, MonsterSection.Forest),
			monster ("Troll", 3, true, true, false, MonsterSection.Forest),
			monster ("Ghost", 4, false, true, false, MonsterSection.Forest),
			monster ("Kelpie", 1, true, true, true, MonsterSection.Forest),
			monster ("Frog", 1, true, false, true, MonsterSection.Lake),
			monster ("Nixie", 2, false, true, true, MonsterSection.Lake),
			monster ("Serpent", 3, true, true, true, MonsterSection.Lake),
			monster ("Phoenix", 5, true, true, false, MonsterSection.Legend)
		};

		// Weapons: the first is always owned; ranks start at 1 (MonsterAttrs.getProb).
		globals._weapons.weapons = new Weapon[] {
			weapon ("Sword", 1, 2, 4, 1, 3),
			weapon ("Axe", 2, 3, 6, 2, 5),
			weapon ("Bow", 3, 4, 8, 4, 8)
		};
		// weapon sets the base fields, and these lines give the Axe and the Bow their prices and
		// ranks, leaving the Sword as built. The Bow's price of 20 is paid in special money.
		globals._weapons.weapons [1].value = 500;
		globals._weapons.weapons [1].minRank = 1;
		globals._weapons.weapons [2].value = 20;
		globals._weapons.weapons [2].specialMoney = true;
		globals._weapons.weapons [2].minRank = 2;
		// id and slashAnim follow the array index, 0 to 2, and each weapon gets its own TextLang
		// with the key weapon_desc.
		for (int i = 0; i < globals._weapons.weapons.Length; i++) {
			globals._weapons.weapons [i].id = i;
			globals._weapons.weapons [i].slashAnim = i;
			globals._weapons.weapons [i].desc = new TextLang ();
			globals._weapons.weapons [i].desc.keyName = "weapon_desc";
		}

		// Maps: the forest is open, the lake is bought.
		globals._maps.mapsAttrs = new MapValues[] { mapValues ("Forest", 0, 0), mapValues ("Lake", 1000, 2) };

		// Bait in use and reward containers, needed by every map.
		BaitManager bait = ui<BaitManager> (canvas, "BaitManager");
		// The bait view is a child of the manager, with the time text and image under it.
		bait.view = ui<Image> (bait.gameObject, "BaitView").gameObject;
		bait.timeText = text (bait.view, "BaitTime", "");
		bait.image = ui<Image> (bait.view, "BaitImage");
		ContainerManager containers = root ("ContainerManager").AddComponent<ContainerManager> ();
		containers.spawnDelay = 120;
		// Containers are 1x1 tiles at priority 5, below the monsters' 10, and cannot be selected,
		// moved or saved.
		containers.containerBase = tile ("Container", 1, 1, 5);
		containers.containerBase.gameObject.AddComponent<Container> ();
		containers.containerBase.canSelect = false;
		containers.containerBase.canMove = false;
		containers.containerBase.canSave = false;
		// Three rewards: a value of 100, 2 coins, or 5 stars.
		containers.rewards = new MissionRewardAttr[] { reward (100, false, 0), reward (2, true, 0), reward (0, false, 5) };

		// Forest and Lake save their objects as mapForest and mapLake. The multiplayer map reuses
		// the forest's monsters but saves nothing.
		huntingMap = map ("Forest", MonsterSection.Forest, true);
		map ("Lake", MonsterSection.Lake, true);
		multiplayerMap = map ("MultiplayerMap", MonsterSection.Forest, false);
		// Lists only the persistent maps, matching the preName of "map" plus the name that map
		// gives them.
		data.mapsPreNames = new string[] { "mapForest", "mapLake" };

		// The map menu.
		MapScreen screen = menus.mapMenu.AddComponent<MapScreen> ();
		// The map name text and the row of buttons are children of the map menu; mapMenu then adds
		// the panels to the screen.
		screen.mapNameText = text (menus.mapMenu, "MapName", "");
		screen.buttons = ui<RectTransform> (menus.mapMenu, "MapButtons").gameObject;
		mapMenu (screen);

		battleScreen ();

		// Monsters and containers on the map are tapped through Manager's click layer.
		foreach (GameObject o in roots) {
			// Every root carrying a Manager, the one named Manager included, gets a mask of every
			// layer; the map menu's own Manager is set inside mapMenu.
			if (o.GetComponent<Manager> () != null) {
				o.GetComponent<Manager> ().clickLayer = ~0;
			}
		}
	}

	/// <summary>
	/// The map menu's panels: cabins to drag onto the map (through the map's own Manager, whose
	/// per-object UI is the cabin's fill bar), weapons to choose, baits to use; the unload button;
	/// and the baits and cabins for sale on the monsters menu's baits page.
	/// </summary>
	static void mapMenu (MapScreen screen) {
		// Baits: type t boosts rarity t + 2 (MonsterMap.selectMonster).
		string[] baits = { "UncommonBait", "RareBait", "EpicBait" };
		// Prices grow by 200 per type: UncommonBait 250, RareBait 450, EpicBait 650. The boosts
		// are 300, 600 and 900, each with a duration of 120. When item finds an already registered
		// prefab, its price is kept and only the BaitValues is added.
		for (int i = 0; i < baits.Length; i++) {
			BaitValues b = item (baits [i], ItemType.Others, 200 * (i + 1) + 50).AddComponent<BaitValues> ();
			b.type = i;
			b.duration = 120;
			b.boost = 300 * (i + 1);
		}
		// Cabins: monsters of rarity 1, or coins for monsters of rarity 2.
		string[] cabins = { "HuntCabin", "CoinCabin" };
		// HuntCabin works on rarity 1 for 300; CoinCabin works on rarity 2 with convertToMoney
		// set, for 800.
		cabin (cabins [0], 1, false, 300);
		cabin (cabins [1], 2, true, 800);
		// The same arrays feed the lists below and the shop generators at the end, so renaming an
		// entry here renames it in all of them.
		screen.huntCabinNames = cabins;
		screen.baitsNames = baits;

		// The map's Manager: selects cabins and gives each placed object its fill bar.
		Manager rootManager = roots.Find (o => o.name == "Manager").GetComponent<Manager> ();
		Manager m = ui<Manager> (menus.mapMenu, "MapManager");
		// The map Manager takes the root Manager's values and, like it, clicks on every layer with
		// a border of 1.
		m.values = rootManager.values;
		m.clickLayer = ~0;
		m.border = 1;
		m.UIArea = ui<RectTransform> (menus.mapMenu, "MapObjectUIArea");
		HuntCabinUI cabinUI = ui<HuntCabinUI> (m.UIArea.gameObject, "HuntCabinUI");
		// The cabin UI is the map Manager's only per-object UI and starts hidden; its two texts
		// use the keys full and no_monsters.
		cabinUI.all = true;
		cabinUI.bar = ui<Image> (cabinUI.gameObject, "HuntCabinBar").gameObject;
		cabinUI.fullText = langText (cabinUI.gameObject, "HuntCabinFull", "full").gameObject;
		cabinUI.noMonstersText = langText (cabinUI.gameObject, "HuntCabinNoMonsters", "no_monsters").gameObject;
		cabinUI.gameObject.SetActive (false);
		m.UIObjects = new TileObjectUI[] { cabinUI };

		// Each panel button receives the screen's object and a method name; the cabins button
		// names selectCastles.
		screen.cabinsButton = button (screen.buttons, "CabinsButton", "hunt_cabins", screen.gameObject, "selectCastles");
		screen.weaponsButton = button (screen.buttons, "WeaponsButton", "weapons", screen.gameObject, "selectWeapons");
		screen.baitsButton = button (screen.buttons, "BaitsButton", "baits", screen.gameObject, "selectBaits");
		screen.unloadButton = button (menus.mapMenu, "UnloadButton", "unload", screen.gameObject, "unload");

		screen.cabinsView = ui<RectTransform> (menus.mapMenu, "CabinsView").gameObject;
		DynamicList cabinList = ui<DynamicList> (screen.cabinsView, "CabinsList");
		// Built like the castle menu's drag item, but it places through the map Manager m, and its
		// control base lies inside the map menu.
		DragDropObject drag = ui<DragDropObject> (cabinList.gameObject, "CabinDragItem");
		drag.m = m;
		drag.scale = false;
		drag.baseImage = ui<Image> (drag.gameObject, "CabinDragImage");
		// 72 pixels, the same cell size as the castle items list.
		drag.baseImage.rectTransform.sizeDelta = new Vector2 (72, 72);
		drag.countText = text (drag.gameObject, "CabinDragCount", "");
		drag.controlBase = ui<RectTransform> (menus.mapMenu, "CabinDragBase").gameObject;
		drag.gameObject.SetActive (false);
		cabinList.itemBase = drag;
		cabinList.names = cabins;
		cabinList.space = 10;

		screen.weaponsView = ui<RectTransform> (menus.mapMenu, "WeaponsView").gameObject;
		DynamicList weaponList = ui<DynamicList> (screen.weaponsView, "WeaponsList");
		WeaponSelectItem w = ui<WeaponSelectItem> (weaponList.gameObject, "WeaponSelectItem");
		w.selectColor = Color.yellow;
		w.weaponView = ui<WeaponView> (w.gameObject, "WeaponSelectView");
		w.weaponView.image = ui<Image> (w.weaponView.gameObject, "WeaponSelectImage");
		w.weaponView.nameText = text (w.weaponView.gameObject, "WeaponSelectName", "");
		w.weaponView.dayText = text (w.weaponView.gameObject, "WeaponSelectDay", "");
		w.weaponView.nightText = text (w.weaponView.gameObject, "WeaponSelectNight", "");
		button (w.gameObject, "WeaponSelectButton", "select", w.gameObject, "select");
		w.gameObject.SetActive (false);
		weaponList.itemBase = w;
		// The names are copied from the weapons table in order, so the list follows ids 0 to 2.
		weaponList.names = new string[globals._weapons.weapons.Length];
		for (int i = 0; i < weaponList.names.Length; i++) {
			weaponList.names [i] = globals._weapons.weapons [i].name;
		}
		weaponList.space = 10;

		screen.baitsView = ui<RectTransform> (menus.mapMenu, "BaitsView").gameObject;
		DynamicList baitList = ui<DynamicList> (screen.baitsView, "BaitsList");
		// Each bait row has a name, an image, a count and a use button that names use on the row.
		BaitUseItem b0 = ui<BaitUseItem> (baitList.gameObject, "BaitUseItem");
		b0.nameText = text (b0.gameObject, "BaitUseName", "");
		b0.image = ui<Image> (b0.gameObject, "BaitUseImage");
		b0.quantityText = text (b0.gameObject, "BaitUseCount", "");
		button (b0.gameObject, "BaitUseButton", "use", b0.gameObject, "use");
		b0.gameObject.SetActive (false);
		baitList.itemBase = b0;
		baitList.names = baits;
		baitList.space = 10;
		// The panels start closed.
		screen.cabinsView.SetActive (false);
		screen.weaponsView.SetActive (false);
		screen.baitsView.SetActive (false);

		// For sale on the monsters menu's baits page: the baits, and the cabins with their speed.
		GameObject page = menus.monsterSwap.menus [0].GetComponent<ScrollRect> ().content.gameObject;
		ItemGenerator baitsGen = page.AddComponent<ItemGenerator> ();
		baitsGen.itemBase = shopItem ();
		baitsGen.group = page.transform;
		baitsGen.names = baits;
		baitsGen.section = "baits";
		// The baits generator sits on the page itself and the cabins generator on a child. Both
		// use group page.transform and section baits, so both fill the same content.
		ItemGenerator cabinsGen = ui<ItemGenerator> (page, "CabinsGenerator");
		BaseItem cabinItem = shopItem ();
		// The cabin shop item is the common shop item plus a Speed text.
		cabinItem.gameObject.AddComponent<HuntCabinItem> ().speedText = text (cabinItem.gameObject, "Speed", "");
		cabinsGen.itemBase = cabinItem;
		cabinsGen.group = page.transform;
		cabinsGen.names = cabins;
		cabinsGen.section = "baits";
	}

	/// <summary>
	/// A 2x2 hunt cabin under Resources "Objects/Objects/NAME", catching on the 4x4 area around it,
	/// full in a minute. Its priority is below the spawns' (monsters 10, containers 5), so they
	/// cannot take its cells; it has no collider, so a tap selects it through the map layer.
	/// </summary>
	static void cabin (string name, int rarity, bool coins, int value) {
		// With clickable false, tile adds no BoxCollider2D to the cabin's sprite.
		TileObject t = tile (name, 2, 2, 1, false);
		t.canMove = true;
		t.canChangeColor = false;
		// ItemValues is added here directly instead of through itemValues, so showName and desc
		// are the bare name with no _desc suffix, and the sprite is blank.
		ItemValues v = t.gameObject.AddComponent<ItemValues> ();
		v.type = ItemType.Others;
		v.value = value;
		v.showName = name;
		v.desc = name;
		v.sprite = blank;
		HuntCabinObject h = t.gameObject.AddComponent<HuntCabinObject> ();
		h.o = t;
		h.i = 1;
		h.j = 1;
		h.lines = 4;
		h.cols = 4;
		// huntSpeed is 1 for both cabins; they differ only in rarity, coins and price.
		h.huntSpeed = 1;
		h.rarity = rarity;
		h.convertToMoney = coins;
		fill (t.gameObject);
		// Registered under the name that cabinList and the cabin generator use.
		Resources.register ("Objects/Objects/" + name, t.gameObject);
		t.gameObject.SetActive (true);
	}

	/// <summary>
	/// Copies one table row; timeout is 30 and the layout sprite is blank for every rarity. The
	/// third row, for example, gives value 120, numbers 3 to 6, resistance 8, pull 0.4, 4 stars and
	/// prob 100.
	/// </summary>
	static MonsterRarityAttrs rarity (int value, int min, int max, int resistance, float pullForce, int stars, float prob) {
		MonsterRarityAttrs r = new MonsterRarityAttrs ();
		r.value = value;
		r.minNumber = min;
		r.maxNumber = max;
		r.resistance = resistance;
		r.pullForce = pullForce;
		r.timeout = 30;
		r.stars = stars;
		r.prob = prob;
		r.layoutSprite = blank;
		return r;
	}

	/// <summary>
	/// Sizes and start value scale with rarity: the rarity-3 Troll gets sizes 1.5 to 3 and a start
	/// value of 30.
	/// </summary>
	static MonsterValues monster (string name, int rarity, bool day, bool night, bool aquatic, MonsterSection section) {
		MonsterValues m = prefab (name).AddComponent<MonsterValues> ();
		m.name = name;
		m.showName = name;
		m.rarity = rarity;
		m.day = day;
		m.night = night;
		m.aquatic = aquatic;
		m.section = section;
		m.sprite = blank;
		m.minSize = 0.5f * rarity;
		m.maxSize = 1f * rarity;
		m.startValue = 10 * rarity;
		return m;
	}

	static MapValues mapValues (string name, int price, int minRank) {
		MapValues v = prefab (name).AddComponent<MapValues> ();
		v.price = price;
		v.minRank = minRank;
		return v;
	}

	static MissionRewardAttr reward (int value, bool coin, int stars) {
		MissionRewardAttr r = new MissionRewardAttr ();
		r.value = value;
		r.coin = coin;
		r.stars = stars;
		r.itemName = "";
		return r;
	}

	/// <summary>
	/// A tile object of lines x cols cells, one rotation with a blank sprite, and a collider if it is tapped.
	/// </summary>
	static TileObject tile (string name, int lines, int cols, int priority, bool clickable = true) {
		GameObject o = prefab (name);
		TileObject t = o.AddComponent<TileObject> ();
		t.name = name;
		t.lines = lines;
		t.cols = cols;
		t.priority = priority;
		t.UIPoints = new Transform[0];
		// Each tile prefab gets its own material instance.
		t.material = new Material (Shader.Find ("Sprites/Default"));
		GameObject r = new GameObject ("Rotation");
		r.transform.SetParent (o.transform, false);
		TileObjectRotation rot = r.AddComponent<TileObjectRotation> ();
		// The one sprite renderer is also the whole colorSprites list, and loadSprite is off.
		rot.loadSprite = false;
		Renderer s = sprite (r.transform, "Sprite", Vector3.one);
		rot.colorSprites = new SpriteRenderer[] { (SpriteRenderer)s };
		// Only clickable tiles get a BoxCollider2D on their sprite; the cabins, Dry and AreaTile
		// pass false.
		if (clickable) {
			s.gameObject.AddComponent<BoxCollider2D> ();
		}
		t.rotations = new ObjectRotation[] { new ObjectRotation () };
		t.rotations [0].o = rot;
		// Every cell is occupied, so a 2x2 tile gets four true flags.
		t.rotations [0].space = new bool[lines * cols];
		for (int i = 0; i < lines * cols; i++) {
			t.rotations [0].space [i] = true;
		}
		return t;
	}

	/// <summary>
	/// A hunting map under Resources "Objects/Maps/NAME": a 10x10 grid with water on its first
	/// lines, monsters jumping out, legends, hunt cabins and saved placements.
	/// </summary>
	static GameObject map (string name, MonsterSection section, bool persistent) {
		GameObject o = prefab (name);
		Map m = o.AddComponent<Map> ();
		m.name = name;
		// The origin sits half of the 10x10 size from the centre, and the Width and Height markers
		// lie one unit left of it and one unit below it, giving a one-unit cell.
		GameObject origin = marker (o, "Origin", new Vector3 (-5, -5, 0));
		TileSize size = o.AddComponent<TileSize> ();
		size.p0 = origin;
		size.pw = marker (o, "Width", new Vector3 (-6, -5, 0));
		size.ph = marker (o, "Height", new Vector3 (-5, -6, 0));

		GameObject grid = marker (o, "TileMap", Vector3.zero);
		TileMap tileMap = grid.AddComponent<TileMap> ();
		tileMap.lines = 10;
		tileMap.cols = 10;
		tileMap.origin = origin;

		// Water on the first two lines: its tiles take the cells, so canPlace is false there and
		// true elsewhere; the monster pools read the opposite, so the water layer keeps the dry
		// cells (lines 2..9) filled and leaves the water cells free.
		GameObject waterObj = marker (grid, "Water", Vector3.zero);
		SimpleMapLayer water = waterObj.AddComponent<SimpleMapLayer> ();
		water.spriteLayer = "Default";
		// Dry has priority 50 and is neither selectable nor saved.
		TileObject dry = tile ("Dry", 1, 1, 50, false);
		dry.canSelect = false;
		dry.canSave = false;
		water.tilePlace = new TilePlace[8 * 10];
		for (int i = 0; i < 8; i++) {
			for (int j = 0; j < 10; j++) {
				TilePlace p = new TilePlace ();
				p.i = i + 2;
				p.j = j;
				p.tile = dry;
				water.tilePlace [i * 10 + j] = p;
			}
		}
		water.baseTiles = new string[0];

		GameObject areaObj = marker (grid, "Area", Vector3.zero);
		SimpleMapLayer area = areaObj.AddComponent<SimpleMapLayer> ();
		area.spriteLayer = "Default";
		TileObject areaTile = tile ("AreaTile", 1, 1, 60, false);
		areaTile.canSelect = false;
		areaTile.canSave = false;
		// The area layer has no fixed places; AreaTile, at priority 60, is its fill.
		area.fill = areaTile;
		area.tilePlace = new TilePlace[0];
		area.baseTiles = new string[0];

		GameObject objectsObj = marker (grid, "Objects", Vector3.zero);
		TileMapLayer objects = objectsObj.AddComponent<TileMapLayer> ();
		objects.spriteLayer = "Default";
		objects.groundSpaces = new MapLayer[0];
		objects.tilePlace = new TilePlace[0];
		objects.baseTiles = new string[0];
		// Only the objects layer gets an EditableLayer, with index 0.
		objectsObj.AddComponent<EditableLayer> ().i = 0;
		// m.objects, both spawners, AreaMap and the persistence all point at this same layer.
		m.objects = objects;

		MonsterMap monsters = o.AddComponent<MonsterMap> ();
		monsters.section = section;
		monsters.waterMap = water;

		// Monsters are 1x1 at priority 10 with a collider on their sprite, and cannot be selected,
		// moved or saved.
		TileObject monsterBase = tile ("Monster", 1, 1, 10);
		monsterBase.canSelect = false;
		monsterBase.canMove = false;
		monsterBase.canSave = false;
		MonsterJump jump = monsterBase.gameObject.AddComponent<MonsterJump> ();
		// The jump's sprite is the tile's rotation object, which gets an Animator at speed 0.1.
		jump.sprite = monsterBase.rotations [0].o.gameObject;
		jump.sprite.AddComponent<Animator> ().speed = 0.1f;
		MonsterJumpGenerator generator = o.AddComponent<MonsterJumpGenerator> ();
		generator.monsterBase = monsterBase;
		generator.objects = objects;
		generator.minDelay = 2;
		generator.maxDelay = 4;

		LendaryMonsterGenerator legends = o.AddComponent<LendaryMonsterGenerator> ();
		TileObject legend = tile ("Legend", 1, 1, 10);
		legend.canSelect = false;
		legend.canMove = false;
		legend.canSave = false;
		MonsterJump legendJump = legend.gameObject.AddComponent<MonsterJump> ();
		legendJump.monsterName = "Phoenix";
		legendJump.sprite = legend.rotations [0].o.gameObject;
		legendJump.sprite.AddComponent<Animator> ().speed = 0.1f;
		// lendaries holds the one Phoenix tile, while the day-only and night-only lists are empty.
		legends.lendaries = new TileObject[] { legend };
		legends.onlyDaylendaries = new TileObject[0];
		legends.onlyNightlendaries = new TileObject[0];
		legends.objects = objects;
		legends.prob = 0.2f;

		// AreaMap ties the area fill layer to the objects layer.
		AreaMap areaMap = o.AddComponent<AreaMap> ();
		areaMap.areaMap = area;
		areaMap.objectsMap = objects;

		if (persistent) {
			// A persistent map saves its objects under "map" plus its name, for example mapForest,
			// and tracks its hunt cabins; the multiplayer map gets neither.
			MapPersistence persistence = objectsObj.AddComponent<MapPersistence> ();
			persistence.map = objects;
			persistence.preName = "map" + name;
			HuntCabinsMap cabins = objectsObj.AddComponent<HuntCabinsMap> ();
			cabins.map = objects;
		}
		// Registered even when not persistent, so all three maps can be loaded by path.
		Resources.register ("Objects/Maps/" + name, o);
		return o;
	}

	/// <summary>
	/// MonsterCatchManager's battle: the monster and the weapon, two bars, the value between them,
	/// the rate of each click, power-ups, and the win, lose and record views.
	/// </summary>
	static void battleScreen () {
		MonsterCatchManager c = ui<MonsterCatchManager> (canvas, "MonsterCatchManager");
		GameObject s = ui<Image> (c.gameObject, "BattleScreen").gameObject;
		// The battle screen starts hidden under the catch manager.
		s.SetActive (false);
		c.screen = s;
		c.startDelay = 1;
		c.intervalDuration = 1;
		c.endDuration = 1;

		MonsterView mv = ui<MonsterView> (s, "BattleMonster");
		mv.nameText = text (mv.gameObject, "BattleMonsterName", "");
		mv.spriteImage = ui<Image> (mv.gameObject, "BattleMonsterImage");
		mv.layout = ui<Image> (mv.gameObject, "BattleMonsterLayout");
		mv.unknowLayout = blank;
		c.monsterView = mv;
		// The Shake components go on the monster image and the weapon image rather than on their
		// views.
		c.monsterShake = mv.spriteImage.gameObject.AddComponent<Shake> ();
		c.monsterSlash = ui<Animator> (mv.gameObject, "Slash");
		c.monsterHit = ui<Animator> (mv.gameObject, "Hit");

		WeaponView wv = ui<WeaponView> (s, "BattleWeapon");
		wv.image = ui<Image> (wv.gameObject, "BattleWeaponImage");
		wv.nameText = text (wv.gameObject, "BattleWeaponName", "");
		wv.dayText = text (wv.gameObject, "BattleWeaponDay", "");
		wv.nightText = text (wv.gameObject, "BattleWeaponNight", "");
		c.weaponView = wv;
		c.weaponShake = wv.image.gameObject.AddComponent<Shake> ();

		BattleMonsterSize size = ui<BattleMonsterSize> (s, "BattleSize");
		size.text = text (size.gameObject, "BattleSizeText", "");
		size.recordColor = Color.yellow;
		size.normalColor = Color.white;
		c.battleMonsterSize = size;
		// Both bars get the same settings from battleBar and differ only in their names.
		c.battleMonsterBar = battleBar (s, "MonsterBar");
		c.battleYouBar = battleBar (s, "YouBar");

		BattleValue v = ui<BattleValue> (s, "BattleValue");
		// The value strip is 300 by 20.
		v.GetComponent<RectTransform> ().sizeDelta = new Vector2 (300, 20);
		v.valueText = text (v.gameObject, "BattleValueText", "");
		v.valueText.gameObject.AddComponent<Animator> ();
		v.minText = text (v.gameObject, "BattleValueMin", "");
		v.maxText = text (v.gameObject, "BattleValueMax", "");
		v.valueView = ui<Image> (v.gameObject, "BattleValueView").gameObject;
		v.resizeSmooth = 5;
		v.valueMoveSmooth = 5;
		c.battleValue = v;
		c.valueChangeAnim = change (v.valueText, false);
		// addPos is the battle value's own transform.
		c.addPos = v.transform;

		BattleRate rate = ui<BattleRate> (s, "BattleRate");
		// A Text is added directly to the rate object.
		rate.gameObject.AddComponent<Text> ();
		// Four rates run from 0.5 to 2, each with its own language key.
		rate.rates = new Rate[] { battleRate (0.5f, "rate_bad"), battleRate (1f, "rate_weak"), battleRate (1.5f, "rate_good"), battleRate (2f, "rate_great") };
		c.rate = rate;

		// The attack button receives the catch manager's object and the method name click.
		button (s, "BattleClick", "attack", c.gameObject, "click");
		c.win = ui<Image> (s, "BattleWin").gameObject;
		langText (c.win, "BattleWinText", "win");
		c.loose = ui<Image> (s, "BattleLose").gameObject;
		langText (c.loose, "BattleLoseText", "lose");
		c.record = ui<Image> (s, "BattleRecord").gameObject;
		langText (c.record, "BattleRecordText", "record");
		// The legend music source gets a SoundFade.
		c.lendMusic = ui<AudioSource> (c.gameObject, "LendMusic").gameObject.AddComponent<SoundFade> ();

		// Power-ups: boost (0), slow (1), exhaust (2).
		string[] powerups = { "Boost", "Slow", "Exhaust" };
		for (int i = 0; i < powerups.Length; i++) {
			GameObject o = item (powerups [i], ItemType.Others, 50);
			(o.GetComponent<PowerupValues> () ?? o.AddComponent<PowerupValues> ()).type = i;
			// Each power-up gets a use item on the battle screen; Boost, for example, gives
			// PowerupBoost, PowerupBoostButton and PowerupBoostCount, and the view is the item
			// itself.
			PowerupUseItem p = ui<PowerupUseItem> (s, "Powerup" + powerups [i]);
			p.name = powerups [i];
			p.view = p.gameObject;
			button (p.view, "Powerup" + powerups [i] + "Button", powerups [i], p.gameObject, "use");
			p.countText = text (p.view, "Powerup" + powerups [i] + "Count", "");
		}
	}

	/// <summary>
	/// Child names are built from name: MonsterBar gives MonsterBarView, MonsterBarMask and
	/// MonsterBarFill (inside the mask), plus MonsterBarValue, MonsterBarMin and MonsterBarMax. The
	/// speeds, delays, smoothing and size factor are the same for both bars.
	/// </summary>
	static BattleBar battleBar (GameObject parent, string name) {
		BattleBar b = ui<BattleBar> (parent, name);
		b.bar = ui<BarView> (b.gameObject, name + "View");
		b.bar.mask = ui<RectMask2D> (b.bar.gameObject, name + "Mask");
		b.bar.fill = ui<Image> (b.bar.mask.gameObject, name + "Fill");
		b.barValueText = text (b.gameObject, name + "Value", "");
		b.barValueText.gameObject.AddComponent<Animator> ();
		b.minText = text (b.gameObject, name + "Min", "");
		b.maxText = text (b.gameObject, name + "Max", "");
		b.minSpeedDelay = 0.5f;
		b.maxSpeedDelay = 1.5f;
		b.minSpeed = 1;
		b.maxSpeed = 3;
		b.resizeSmooth = 5;
		b.speedSmooth = 5;
		b.barSizeFactor = 20;
		return b;
	}

	static Rate battleRate (float p, string key) {
		Rate r = new Rate ();
		r.p = p;
		// The text is read through TextLang.get once, when the screen is built; the sound's
		// AudioSource sits on a new unparented object named after the key.
		r.text = TextLang.get (key);
		r.sound = new GameObject (key).AddComponent<AudioSource> ();
		return r;
	}

	/// <summary>
	/// An item prefab under Resources "Objects/Objects/NAME", unless the shop registered it.
	/// </summary>
	static GameObject item (string name, ItemType type, int value) {
		// A registered prefab is returned untouched, so type and value here take effect only when
		// the prefab is first created; a new prefab is registered, so later calls with the same
		// name return it.
		GameObject o = Resources.Load ("Objects/Objects/" + name) as GameObject;
		if (o != null) {
			return o;
		}
		o = prefab (name);
		ItemValues v = o.AddComponent<ItemValues> ();
		v.type = type;
		v.value = value;
		v.showName = name;
		v.desc = name;
		v.sprite = blank;
		v.rankLimit = new int[0];
		Resources.register ("Objects/Objects/" + name, o);
		return o;
	}
}
