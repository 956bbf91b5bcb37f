/*
 * Assembles the Game scene from code. build creates every manager as an inactive root object
 * recorded in roots, hangs the UI under one canvas through small helpers (ui, text, langText,
 * button, menu, swap, overlay), then calls the partial parts from content through battle. Static
 * fields such as canvas, menus, menuManager, globals and blank carry objects between these steps,
 * so the helpers only work after build has set them. Once everything exists, fill stores
 * placeholders in serialized fields still left null, and only then are the roots switched on one
 * by one, so each script's Awake sees wired fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the "Game" scene in code: the managers and screens the scripts expect, created inactive,
/// wired, then activated in the order their Awake calls need (Globals and SecurePrefs first). Art is
/// blank: every sprite is a plain opaque square.
/// </summary>
public static partial class GameScene {
	static GameObject canvas;
	static GameObject menuManager;
	static MenuManager menus;
	static Globals globals;
	static DataProcess data;
	static CastleAttrs castleAttrs;
	static MonsterAttrs monsterAttrs;
	static List<GameObject> roots;
	static Sprite blank;

	public static void build () {
		roots = new List<GameObject> ();
		// A 100 by 100 pixel texture at 100 pixels per unit, so blank is a one-unit square with
		// its pivot in the centre.
		blank = Sprite.Create (new Texture2D (100, 100), new Rect (0, 0, 100, 100), new Vector2 (0.5f, 0.5f), 100);

		// Globals is the first root and SecurePrefs the second; the activation loop at the end
		// keeps both at the front of roots.
		GameObject globalsObj = root ("Globals");
		globals = globalsObj.AddComponent<Globals> ();
		// The forced language ("en", "pt"), empty for the default.
		globals.forceLang = Environment.GetEnvironmentVariable ("GAME_LANG") ?? "";
		SecurePrefs prefs = root ("SecurePrefs").AddComponent<SecurePrefs> ();
		Values values = root ("Values").AddComponent<Values> ();
		values.itemValueFactor = 1;
		values.moneyColor = Color.yellow;
		values.specialMoneyColor = Color.green;
		values.starsColor = Color.white;

		GameObject cam = root ("MainCamera");
		Camera camera = cam.AddComponent<Camera> ();
		camera.orthographic = true;
		camera.orthographicSize = 5;
		cam.transform.position = new Vector3 (0, 0, -10);
		// Because blank is one unit wide, a scale of 40 makes the visible area 40 by 40 world
		// units.
		cam.AddComponent<MainCamera> ().visibleArea = sprite (cam.transform, "VisibleArea", new Vector3 (40, 40, 1));
		Sun sun = root ("Sun").AddComponent<Sun> ();
		sun.colors = new Gradient ();
		sun.waterColor = Color.blue;
		root ("TimeSystem").AddComponent<TimeSystem> ().speed = 0.1f;

		canvas = root ("Canvas");
		// Screen.width / 2 is integer division, so a 1920 by 1080 screen puts the canvas centre at
		// (960, 540), and an odd width such as 1081 rounds down to 540.
		canvas.AddComponent<RectTransform> ().sizeDelta = new Vector2 (Screen.width, Screen.height);
		canvas.transform.position = new Vector3 (Screen.width / 2, Screen.height / 2, 0);
		// Created active but parented under the still inactive canvas, so it only wakes when the
		// canvas does.
		new GameObject ("EventSystem").AddComponent<EventSystem> ().transform.SetParent (canvas.transform);

		// Services.
		root ("Analytics").AddComponent<Analytics> ();
		root ("SocialController").AddComponent<SocialController> ();
		root ("ShopController").AddComponent<ShopController> ();
		root ("AdsManager").AddComponent<AdsManager> ();
		root ("ShareManager").AddComponent<ShareManager> ();
		root ("ImageRequestManager").AddComponent<ImageRequestManager> ();
		data = root ("DataProcess").AddComponent<DataProcess> ();
		data.floorsPreNames = new string[0];
		data.mapsPreNames = new string[0];
		root ("MapsPersistenceManager").AddComponent<MapsPersistenceManager> ();
		root ("EditableLayers").AddComponent<EditableLayers> ();
		Sounds sounds = root ("Sounds").AddComponent<Sounds> ();
		sounds.musicMixer = new AudioMixer ();

		// Heads-up: coins, gems, rank.
		Money money = ui<Money> (canvas, "Money");
		money.text = text (money.gameObject, "MoneyText", "");
		// The second argument picks the money format for the floating change: true for coins here,
		// false for gems below.
		money.valuechange = change (money.text, true);
		PremiumMoney gems = ui<PremiumMoney> (canvas, "PremiumMoney");
		gems.text = text (gems.gameObject, "PremiumMoneyText", "");
		gems.valuechange = change (gems.text, false);
		Stars stars = ui<Stars> (canvas, "Stars");
		// Twenty rank entries, each a fresh default Rank, so no slot is null when Stars reads
		// them.
		stars.ranks = new Rank[20];
		for (int i = 0; i < stars.ranks.Length; i++) {
			stars.ranks [i] = new Rank ();
		}
		stars.numberText = text (stars.gameObject, "RankText", "");
		stars.text = text (stars.gameObject, "StarsText", "");
		// Nesting is Bar, then Mask, then Fill, so the RectMask2D clips the fill image.
		stars.bar = ui<BarView> (stars.gameObject, "Bar");
		stars.bar.mask = ui<RectMask2D> (stars.bar.gameObject, "Mask");
		stars.bar.fill = ui<Image> (stars.bar.mask.gameObject, "Fill");

		// Menus, swapped by Transition.
		menus = ui<MenuManager> (canvas, "MenuManager");
		// menuManager must be set before any menu call below, since menu wires each Back button to
		// it.
		menuManager = menus.gameObject;
		menus.transition = transition ();
		menus.mainScreen = ui<MainScreenManager> (canvas, "MainScreen").gameObject;
		// Flags are freeCoin, nickName, mainScreen, then the MenuManager method the Back button
		// sends; the main menu passes null and so gets no Back button, while credits returns to
		// options and the map returns to the world menu.
		menus.mainMenu = menu ("MainMenu", "main_menu", true, true, true, null);
		menus.worldMenu = menu ("WorldMenu", "world_map", false, true, false, "goMainMenu");
		menus.myCastleMenu = menu ("MyCastleMenu", "my_castle", false, false, false, "goMainMenu");
		menus.mapMenu = menu ("MapMenu", "map", false, false, false, "goWorldMenu");
		menus.shopMenu = menu ("ShopMenu", "shop", true, false, false, "goMainMenu");
		menus.monstersMenu = menu ("MonstersMenu", "monsters", true, false, false, "goMainMenu");
		menus.optionsMenu = menu ("OptionsMenu", "options", false, false, false, "goMainMenu");
		menus.creditsMenu = menu ("CreditsMenu", "credits", false, false, false, "goOptionsMenu");
		menus.playersMenu = menu ("PlayersMenu", "players", false, false, false, "goMainMenu");
		MyCastleButton world = ui<MyCastleButton> (menus.mainMenu, "MyCastleButton");
		// This button sends go to its own MyCastleButton object, while the castle button below
		// sends goMyBoatMenu to the MenuManager.
		world.button = button (world.gameObject, "WorldButton", "world_map", world.gameObject, "go");
		button (menus.mainMenu, "ShopButton", "shop", menuManager, "goShopMenu");
		MyCastleButton mine = ui<MyCastleButton> (menus.mainMenu, "MyCastleView");
		mine.button = button (mine.gameObject, "CastleButton", "my_castle", menuManager, "goMyBoatMenu");
		button (menus.mainMenu, "MonstersButton", "monsters", menuManager, "goFishsMenu");
		menus.shopSwap = swap (menus.shopMenu, "ShopSwap", "castles", "bed", "living_room", "kitchen", "bathroom", "others", "gems");
		menus.monsterSwap = swap (menus.monstersMenu, "MonsterSwap", "baits", "weapons", "monsters");

		// Overlays: messages, questions, loading, nickname, free coins, the other app.
		MsgManager msg = ui<MsgManager> (canvas, "MsgManager");
		msg.screen = overlay (msg.gameObject, "MsgScreen");
		msg.text = text (msg.screen, "MsgText", "");
		AskManager ask = ui<AskManager> (canvas, "AskManager");
		ask.screen = overlay (ask.gameObject, "AskScreen");
		ask.text = text (ask.screen, "AskText", "");
		MsgGoManager msgGo = ui<MsgGoManager> (canvas, "MsgGoManager");
		msgGo.screen = overlay (msgGo.gameObject, "MsgGoScreen");
		msgGo.text = text (msgGo.screen, "MsgGoText", "");
		LoadingManager loading = ui<LoadingManager> (canvas, "LoadingManager");
		loading.view = overlay (loading.gameObject, "LoadingView");
		langText (loading.view, "LoadingText", "loading");
		NickNameManager nick = ui<NickNameManager> (canvas, "NickNameManager");
		nick.view = ui<Image> (nick.gameObject, "NickView").gameObject;
		nick.name = text (nick.view, "NickName", "");
		FreeCoinManager free = ui<FreeCoinManager> (canvas, "FreeCoinManager");
		free.button = button (free.gameObject, "FreeCoinButton", "free_coins", free.gameObject, "press");
		// Switched off at once, so it stays hidden when the canvas wakes until its manager shows
		// it.
		free.button.SetActive (false);
		free.interval = 1;
		free.showDuration = 30;
		CrossAppManager cross = ui<CrossAppManager> (canvas, "CrossAppManager");
		cross.button = button (cross.gameObject, "CrossAppButton", "other_app", cross.gameObject, "press");
		cross.button.SetActive (false);
		cross.interval = 2;
		cross.showDuration = 30;

		MultiplayerSocial social = root ("MultiplayerSocial").AddComponent<MultiplayerSocial> ();
		root ("MultiplayerBattleManager").AddComponent<MultiplayerBattleManager> ();
		Manager manager = root ("Manager").AddComponent<Manager> ();
		// ManagerValues sits on the same object as Manager.
		manager.values = manager.gameObject.AddComponent<ManagerValues> ();

		TutorialManager tutorial = ui<TutorialManager> (canvas, "TutorialManager");
		tutorial.screen = ui<Image> (tutorial.gameObject, "TutorialScreen").gameObject;
		tutorial.text = text (tutorial.screen, "TutorialText", "");
		tutorial.nextButton = button (tutorial.screen, "NextButton", "next", tutorial.gameObject, "nextStep");
		tutorial.background = ui<Image> (tutorial.gameObject, "TutorialBackground").gameObject;
		// Hidden until a step shows them.
		tutorial.screen.SetActive (false);
		tutorial.background.SetActive (false);
		tutorial.manager = manager;
		tutorial.steps = new Step[] { step ("tutorial_welcome"), step ("tutorial_castle") };
		// Skip sends Yes to the TutorialManager object.
		button (tutorial.screen, "SkipButton", "skip", tutorial.gameObject, "Yes");

		// battle runs last: it reads a ShowHideMultiplayer under the main menu, a BackButton under
		// the map menu and a MapScreen on the map menu, none of which menu adds itself.
		content ();
		castle ();
		hunting ();
		shop ();
		missions ();
		trophies ();
		players ();
		battle ();

		// Empty references get blank placeholders, then everything wakes in order.
		foreach (GameObject o in roots) {
			fill (o);
		}
		// Removing the canvas does not shift indexes 0 and 1, so MultiplayerSocial lands third,
		// right after Globals and SecurePrefs, and the canvas with every screen moves to the end,
		// waking after all managers.
		roots.Remove (canvas);
		roots.Remove (social.gameObject);
		roots.Insert (2, social.gameObject);
		roots.Add (canvas);
		// Activating in list order runs each root's Awake in that order.
		foreach (GameObject o in roots) {
			o.SetActive (true);
		}
	}

	/// <summary>
	/// Castles, items, monsters, maps, weapons and missions of the game.
	/// </summary>
	static partial void castle ();
	static partial void shop ();
	static partial void hunting ();
	static partial void missions ();
	static partial void trophies ();
	static partial void players ();
	static partial void battle ();

	static void content () {
		globals._castles = root ("Castles").AddComponent<Castles> ();
		// The two places are plain objects outside roots, so fill and the activation loop never
		// reach them.
		globals._castles.places = new Transform[] { new GameObject ("CastlePlace").transform, new GameObject ("CastlePlace2").transform };
		globals._npcs = root ("NPCS").AddComponent<NPCS> ();
		globals._npcs.npcs = new NPC[0];
		globals._weapons = root ("Weapons").AddComponent<Weapons> ();
		// One sword: rank 0, damage 1 to 3 by day and 2 to 4 by night, by the parameter order of
		// weapon.
		globals._weapons.weapons = new Weapon[] { weapon ("Sword", 0, 1, 3, 2, 4) };
		globals._maps = root ("Maps").AddComponent<Maps> ();
		globals._maps.mapsAttrs = new MapValues[0];
		castleAttrs = root ("CastleAttrs").AddComponent<CastleAttrs> ();
		castleAttrs.castlesAttrs = new CastleValues[0];
		root ("ItemsAttrs").AddComponent<ItemsAttrs> ();
		monsterAttrs = root ("MonsterAttrs").AddComponent<MonsterAttrs> ();
		monsterAttrs.monstersAttrs = new MonsterValues[0];
		monsterAttrs.monsterRarityAttrs = new MonsterRarityAttrs[0];
		// The empty tile is a prefab, kept out of roots.
		GameObject empty = prefab ("EmptyTile");
		empty.AddComponent<ItemValues> ();
		empty.AddComponent<TileObject> ();
		Resources.register ("Objects/Objects/EmptyTile", empty);
	}

	/// <summary>
	/// The floating +/- amount beside a label, and the label's flash.
	/// </summary>
	static ValueChangeAnim change (Text label, bool money) {
		// For the label MoneyText this makes a child MoneyTextChange holding a text
		// MoneyTextDelta, and the label itself is the flashing text and the end point.
		ValueChangeAnim v = ui<ValueChangeAnim> (label.gameObject, label.name + "Change");
		v.text = text (v.gameObject, label.name + "Delta", "");
		v.animText = label;
		v.endPos = label.transform;
		v.moneyFormat = money;
		return v;
	}

	static Weapon weapon (string name, int rank, int dayMin, int dayMax, int nightMin, int nightMax) {
		Weapon w = prefab (name).AddComponent<Weapon> ();
		w.name = name;
		w.showName = name;
		w.rank = rank;
		w.dayMin = dayMin;
		w.dayMax = dayMax;
		w.nightMin = nightMin;
		w.nightMax = nightMax;
		w.sprite = blank;
		return w;
	}

	/// <summary>
	/// A tutorial step carrying only a language key for its text.
	/// </summary>
	static Step step (string key) {
		Step s = new Step ();
		s.text = new TextLang ();
		s.text.keyName = key;
		return s;
	}

	static GameObject transition () {
		GameObject t = ui<Transition> (canvas, "Transition").gameObject;
		// The legacy clip has no curves, only events, which call exit, enter and finish on the
		// Transition at 0.15, 0.2 and 0.35 seconds.
		AnimationClip clip = new AnimationClip ();
		clip.legacy = true;
		clip.AddEvent (new AnimationEvent { time = 0.15f, functionName = "exit" });
		clip.AddEvent (new AnimationEvent { time = 0.2f, functionName = "enter" });
		clip.AddEvent (new AnimationEvent { time = 0.35f, functionName = "finish" });
		Animation anim = t.AddComponent<Animation> ();
		anim.AddClip (clip, "Transition");
		anim.clip = clip;
		return t;
	}

	static GameObject menu (string name, string title, bool freeCoin, bool nickName, bool mainScreen, string back) {
		ScreenState s = ui<ScreenState> (canvas, name);
		s.freeCoin = freeCoin;
		s.nickName = nickName;
		s.mainScreen = mainScreen;
		langText (s.gameObject, name + "Title", title);
		if (back != null) {
			button (s.gameObject, name + "Back", "back", menuManager, back).AddComponent<BackButton> ();
		}
		return s.gameObject;
	}

	static SwapMenu swap (GameObject parent, string name, params string[] pages) {
		SwapMenu s = ui<SwapMenu> (parent, name);
		s.menus = new GameObject[pages.Length];
		s.buttons = new SwapButton[pages.Length];
		// A page's exit animation ends by hiding the page.
		AnimationClip exit = new AnimationClip ();
		exit.name = "SwapExit";
		exit.AddEvent (new AnimationEvent { time = 0.05f, functionName = "disable" });
		// One controller is shared by every page of this swap menu.
		RuntimeAnimatorController controller = new RuntimeAnimatorController { animationClips = new AnimationClip[] { exit } };
		for (int i = 0; i < pages.Length; i++) {
			// Pages are named by index, so the shop's fourth page is ShopSwapPage3 with the title
			// key kitchen.
			s.menus [i] = ui<ScrollRect> (s.gameObject, name + "Page" + i).gameObject;
			s.menus [i].AddComponent<Disable> ();
			s.menus [i].AddComponent<Animator> ().runtimeAnimatorController = controller;
			s.menus [i].GetComponent<ScrollRect> ().content = ui<GridLayoutGroup> (s.menus [i], "Content").GetComponent<RectTransform> ();
			langText (s.menus [i], name + "Page" + i + "Title", pages [i]);
			// The index goes along as the argument, so pressing ShopSwapButton3 sends set with the
			// int 3 to the SwapMenu.
			s.buttons [i] = button (s.gameObject, name + "Button" + i, pages [i], s.gameObject, "set", i).AddComponent<SwapButton> ();
			s.buttons [i].selectImage = ui<Image> (s.buttons [i].gameObject, "Select").gameObject;
			s.buttons [i].deselectImage = ui<Image> (s.buttons [i].gameObject, "Deselect").gameObject;
		}
		return s;
	}

	static GameObject overlay (GameObject parent, string name) {
		GameObject o = ui<Image> (parent, name).gameObject;
		o.AddComponent<BackHide> ();
		// Starting switched off keeps the overlay out of BackHide's open list when the canvas
		// wakes; it joins only once shown.
		o.SetActive (false);
		return o;
	}

	/// <summary>
	/// A button whose press sends method (with its argument, if any) to target, as the inspector's
	/// OnClick list does.
	/// </summary>
	static GameObject button (GameObject parent, string name, string label, GameObject target, string method, object arg = null) {
		Button b = ui<Button> (parent, name);
		// The Image doubles as the button's target graphic.
		b.targetGraphic = b.gameObject.AddComponent<Image> ();
		// An empty label gives the button no text child.
		if (label != "") {
			langText (b.gameObject, name + "Text", label);
		}
		b.onClick.AddListener (() => {
			// A null arg sends the message with no argument, so the receiving method is called
			// without parameters.
			if (arg == null) {
				target.SendMessage (method);
			} else {
				target.SendMessage (method, arg);
			}
		});
		return b.gameObject;
	}

	static Text text (GameObject parent, string name, string s) {
		Text t = ui<Text> (parent, name);
		t.text = s;
		return t;
	}

	/// <summary>
	/// A fixed label: the text of a language key, following the loaded language.
	/// </summary>
	static Text langText (GameObject parent, string name, string key) {
		// The starting text is the key's current translation; TextLangUI keeps the key to update
		// the label later.
		Text t = text (parent, name, TextLang.get (key));
		t.gameObject.AddComponent<TextLangUI> ().keyName = key;
		return t;
	}

	static T ui<T> (GameObject parent, string name) where T : Component {
		GameObject o = new GameObject (name);
		// The RectTransform is added first, so ui of RectTransform returns that same component
		// instead of adding a second.
		o.AddComponent<RectTransform> ();
		o.transform.SetParent (parent.transform, false);
		return o.GetComponent<T> () ?? o.AddComponent<T> ();
	}

	static Renderer sprite (Transform parent, string name, Vector3 scale) {
		GameObject o = new GameObject (name);
		o.transform.SetParent (parent, false);
		o.transform.localScale = scale;
		SpriteRenderer r = o.AddComponent<SpriteRenderer> ();
		r.sprite = blank;
		return r;
	}

	static GameObject root (string name) {
		GameObject o = new GameObject (name);
		// Built inactive so nothing under it wakes before fill and the ordered activation.
		o.SetActive (false);
		roots.Add (o);
		return o;
	}

	/// <summary>
	/// An object kept out of the scene, cloned by the scripts.
	/// </summary>
	static GameObject prefab (string name) {
		GameObject o = new GameObject (name);
		// Inactive and not in roots, so it stays asleep and fill never touches it; clones made
		// from it are left to the scripts.
		o.SetActive (false);
		return o;
	}

	/// <summary>
	/// What Unity's serializer gives a scene object: empty strings, arrays and serializable
	/// classes instead of null, and a blank placeholder for an unset engine object reference.
	/// </summary>
	static void fill (GameObject o) {
		foreach (MonoBehaviour b in o.GetComponentsInChildren<MonoBehaviour> (true)) {
			// Types in a namespace, such as Unity's own Button or Image, are skipped; only scripts
			// in the global namespace are filled.
			if (b.GetType ().Namespace != null) {
				continue;
			}
			// The walk climbs from the script's type up to, but not including, MonoBehaviour;
			// DeclaredOnly lists each field once, with its declaring type, so private fields of
			// base classes are reached too.
			for (Type t = b.GetType (); t != typeof (MonoBehaviour); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// GetValue is compared as object, so only a reference that is actually null
					// counts, and a field already set by build is left alone.
					if ((f.IsPublic || f.IsDefined (typeof (SerializeField))) && !f.IsDefined (typeof (NonSerializedAttribute)) && f.GetValue (b) == null) {
						f.SetValue (b, placeholder (f, b.gameObject));
					}
				}
			}
		}
	}

	static object placeholder (FieldInfo f, GameObject owner) {
		Type t = f.FieldType;
		if (t == typeof (string)) {
			return "";
		}
		// An array field becomes an empty array of its element type, for example Weapon[0].
		if (t.IsArray) {
			return Array.CreateInstance (t.GetElementType (), 0);
		}
		// A GameObject field gets a new inactive child of the owner named after the field.
		if (t == typeof (GameObject)) {
			GameObject g = new GameObject (f.Name);
			g.transform.SetParent (owner.transform, false);
			g.SetActive (false);
			return g;
		}
		if (t == typeof (Sprite)) {
			return blank;
		}
		if (t == typeof (Material)) {
			return new Material (Shader.Find ("Sprites/Default"));
		}
		if (t == typeof (AudioMixer)) {
			return new AudioMixer ();
		}
		// A concrete Unity component, for example a Text field, gets a child named after the field
		// holding that component; the RectTransform added first is reused when the field itself is
		// a RectTransform.
		if (typeof (Component).IsAssignableFrom (t) && t.Namespace != null && t.Namespace.StartsWith ("UnityEngine") && !t.IsAbstract) {
			GameObject g = new GameObject (f.Name);
			g.AddComponent<RectTransform> ();
			g.transform.SetParent (owner.transform, false);
			return g.GetComponent (t) ?? g.AddComponent (t);
		}
		// A plain serializable class with a parameterless constructor is created fresh.
		if (!typeof (UnityEngine.Object).IsAssignableFrom (t) && t.IsClass && t.IsDefined (typeof (SerializableAttribute)) && t.GetConstructor (Type.EmptyTypes) != null) {
			return Activator.CreateInstance (t);
		}
		// Any other type, such as a field typed as one of the game's own scripts, comes back null
		// and so stays null.
		return null;
	}
}
