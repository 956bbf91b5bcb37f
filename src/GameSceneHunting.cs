using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hunting: monsters, weapons, maps, the hunting map and the multiplayer map, baits, containers,
/// the map menu and the battle screen.
/// </summary>
public static partial class GameScene {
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
		globals._weapons.weapons [1].value = 500;
		globals._weapons.weapons [1].minRank = 1;
		globals._weapons.weapons [2].value = 20;
		globals._weapons.weapons [2].specialMoney = true;
		globals._weapons.weapons [2].minRank = 2;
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
		bait.view = ui<Image> (bait.gameObject, "BaitView").gameObject;
		bait.timeText = text (bait.view, "BaitTime", "");
		bait.image = ui<Image> (bait.view, "BaitImage");
		ContainerManager containers = root ("ContainerManager").AddComponent<ContainerManager> ();
		containers.spawnDelay = 120;
		containers.containerBase = tile ("Container", 1, 1, 5);
		containers.containerBase.gameObject.AddComponent<Container> ();
		containers.containerBase.canSelect = false;
		containers.containerBase.canMove = false;
		containers.containerBase.canSave = false;
		containers.rewards = new MissionRewardAttr[] { reward (100, false, 0), reward (2, true, 0), reward (0, false, 5) };

		huntingMap = map ("Forest", MonsterSection.Forest, true);
		map ("Lake", MonsterSection.Lake, true);
		multiplayerMap = map ("MultiplayerMap", MonsterSection.Forest, false);
		data.mapsPreNames = new string[] { "mapForest", "mapLake" };

		// The map menu.
		MapScreen screen = menus.mapMenu.AddComponent<MapScreen> ();
		screen.mapNameText = text (menus.mapMenu, "MapName", "");
		screen.buttons = ui<RectTransform> (menus.mapMenu, "MapButtons").gameObject;
		screen.huntCabinNames = new string[0];
		screen.baitsNames = new string[0];

		// Monsters and containers on the map are tapped through Manager's click layer.
		foreach (GameObject o in roots) {
			if (o.GetComponent<Manager> () != null) {
				o.GetComponent<Manager> ().clickLayer = ~0;
			}
		}
	}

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
		t.material = new Material (Shader.Find ("Sprites/Default"));
		GameObject r = new GameObject ("Rotation");
		r.transform.SetParent (o.transform, false);
		TileObjectRotation rot = r.AddComponent<TileObjectRotation> ();
		rot.loadSprite = false;
		Renderer s = sprite (r.transform, "Sprite", Vector3.one);
		rot.colorSprites = new SpriteRenderer[] { (SpriteRenderer)s };
		if (clickable) {
			s.gameObject.AddComponent<BoxCollider2D> ();
		}
		t.rotations = new ObjectRotation[] { new ObjectRotation () };
		t.rotations [0].o = rot;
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
		GameObject origin = new GameObject ("Origin");
		origin.transform.SetParent (o.transform, false);
		origin.transform.localPosition = new Vector3 (-5, -5, 0);
		TileSize size = o.AddComponent<TileSize> ();
		size.p0 = origin;
		size.pw = new GameObject ("Width");
		size.pw.transform.SetParent (o.transform, false);
		size.pw.transform.localPosition = new Vector3 (-6, -5, 0);
		size.ph = new GameObject ("Height");
		size.ph.transform.SetParent (o.transform, false);
		size.ph.transform.localPosition = new Vector3 (-5, -6, 0);

		GameObject grid = new GameObject ("TileMap");
		grid.transform.SetParent (o.transform, false);
		TileMap tileMap = grid.AddComponent<TileMap> ();
		tileMap.lines = 10;
		tileMap.cols = 10;
		tileMap.origin = origin;

		// Water on the first two lines: its tiles take the cells, so canPlace is false there and
		// true elsewhere; the monster pools read the opposite, so the water layer keeps the dry
		// cells (lines 2..9) filled and leaves the water cells free.
		GameObject waterObj = new GameObject ("Water");
		waterObj.transform.SetParent (grid.transform, false);
		SimpleMapLayer water = waterObj.AddComponent<SimpleMapLayer> ();
		water.spriteLayer = "Default";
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

		GameObject areaObj = new GameObject ("Area");
		areaObj.transform.SetParent (grid.transform, false);
		SimpleMapLayer area = areaObj.AddComponent<SimpleMapLayer> ();
		area.spriteLayer = "Default";
		TileObject areaTile = tile ("AreaTile", 1, 1, 60, false);
		areaTile.canSelect = false;
		areaTile.canSave = false;
		area.fill = areaTile;
		area.tilePlace = new TilePlace[0];
		area.baseTiles = new string[0];

		GameObject objectsObj = new GameObject ("Objects");
		objectsObj.transform.SetParent (grid.transform, false);
		TileMapLayer objects = objectsObj.AddComponent<TileMapLayer> ();
		objects.spriteLayer = "Default";
		objects.groundSpaces = new MapLayer[0];
		objects.tilePlace = new TilePlace[0];
		objects.baseTiles = new string[0];
		objectsObj.AddComponent<EditableLayer> ().i = 0;
		m.objects = objects;

		MonsterMap monsters = o.AddComponent<MonsterMap> ();
		monsters.section = section;
		monsters.waterMap = water;

		TileObject monsterBase = tile ("Monster", 1, 1, 10);
		monsterBase.canSelect = false;
		monsterBase.canMove = false;
		monsterBase.canSave = false;
		MonsterJump jump = monsterBase.gameObject.AddComponent<MonsterJump> ();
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
		legends.lendaries = new TileObject[] { legend };
		legends.onlyDaylendaries = new TileObject[0];
		legends.onlyNightlendaries = new TileObject[0];
		legends.objects = objects;
		legends.prob = 0.2f;

		AreaMap areaMap = o.AddComponent<AreaMap> ();
		areaMap.areaMap = area;
		areaMap.objectsMap = objects;

		if (persistent) {
			MapPersistence persistence = objectsObj.AddComponent<MapPersistence> ();
			persistence.map = objects;
			persistence.preName = "map" + name;
			HuntCabinsMap cabins = objectsObj.AddComponent<HuntCabinsMap> ();
			cabins.map = objects;
		}
		Resources.register ("Objects/Maps/" + name, o);
		return o;
	}
}
