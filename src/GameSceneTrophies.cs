using System.Collections.Generic;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Trophies and achievements, the tutorial's steps, options and prompts of the Game scene.
/// </summary>
public static partial class GameScene {
	static partial void trophies () {
		GameObject social = roots.Find (o => o.name == "SocialController");

		// The trophy screen, shown once per trophy earned, and the trophies standing in the castle.
		TrophyManager trophy = ui<TrophyManager> (canvas, "TrophyManager");
		trophy.trophyScreen = overlay (trophy.gameObject, "TrophyScreen");
		trophy.trophyScreen.AddComponent<Disable> ();
		trophy.image = ui<Image> (trophy.trophyScreen, "TrophyImage");
		trophy.text = text (trophy.trophyScreen, "TrophyText", "");
		button (trophy.trophyScreen, "TrophyClose", "ok", trophy.trophyScreen, "disable");
		string[] keys = { "trophy_rich", "trophy_monsters", "trophy_hunter", "trophy_castles", "trophy_all" };
		trophy.trophys = new TrophyAttrs[keys.Length];
		GameObject shelf = new GameObject ("Trophies");
		shelf.transform.SetParent (globals._castles.places [0], false);
		for (int i = 0; i < keys.Length; i++) {
			trophy.trophys [i] = new TrophyAttrs ();
			trophy.trophys [i].sprite = blank;
			trophy.trophys [i].text = keys [i];
			Renderer r = sprite (shelf.transform, "Trophy" + i, Vector3.one);
			r.transform.localPosition = new Vector3 (i - 2, 3, 0);
			r.gameObject.AddComponent<Trophy> ().i = i;
		}

		// Leaderboard and achievements behind the social button of the main menu.
		SocialButtonsManager socialButtons = ui<SocialButtonsManager> (menus.mainMenu, "SocialButtons");
		socialButtons.buttons = ui<Image> (socialButtons.gameObject, "SocialButtonsList").gameObject;
		button (socialButtons.buttons, "SocialButton", "social", socialButtons.gameObject, "show", 0);
		GameObject panel = ui<Image> (socialButtons.gameObject, "SocialPanel").gameObject;
		button (panel, "LeaderboardButton", "leaderboard", social, "ShowLeaderboard2");
		button (panel, "AchievementsButton", "achievements", social, "ShowAchievements2");
		button (panel, "SocialClose", "back", socialButtons.gameObject, "hide", 0);
		socialButtons.menus = new GameObject[] { panel };

		// Options: music, language, credits, more to come; the review question on the main menu.
		button (menus.mainMenu, "OptionsButton", "options", menuManager, "goOptionsMenu");
		Toggle music = ui<Toggle> (menus.optionsMenu, "MusicToggle");
		music.gameObject.AddComponent<MusicToogle> ();
		text (music.gameObject, "MusicLabel", "").gameObject.AddComponent<TextLangUI> ().keyName = "music";
		text (menus.optionsMenu, "LanguageLabel", "").gameObject.AddComponent<LocalizedText> ().localizedKey = "language";
		button (menus.optionsMenu, "CreditsButton", "credits", menuManager, "goCreditsMenu");
		GameObject soon = ui<ComingSoon> (menus.optionsMenu, "ComingSoon").gameObject;
		button (soon, "MoreGamesButton", "more_games", soon, "Press");
		text (menus.creditsMenu, "CreditsText", "").gameObject.AddComponent<TextLangUI> ().keyName = "credits_text";
		ui<ReviewManager> (menus.mainMenu, "ReviewManager");

		// The tutorial: its waits use the castles and items the scene has.
		TutorialManager tutorial = canvas.GetComponentInChildren<TutorialManager> (true);
		List<Step> steps = new List<Step> (tutorial.steps);
		Step castle = steps [steps.Count - 1];
		// The step starts on the main menu: its shop button stays, the shop's own buttons are not shown yet.
		castle.onlyActive = System.Array.Find (menus.mainMenu.GetComponentsInChildren<Button> (true), b => b.name == "ShopButton").gameObject;
		if (castleAttrs.castlesAttrs.Length > 0) {
			castle.waitMode = 2;
			castle.waitCastle = castleAttrs.castlesAttrs [0].name;
		}
		string item = null;
		foreach (Object o in Resources.LoadAll ("Objects/Objects")) {
			GameObject g = o as GameObject;
			if (item == null && g != null && g.name != "EmptyTile" && g.GetComponent<TileObject> () != null) {
				item = g.name;
			}
		}
		if (item != null) {
			Step buy = step ("tutorial_item");
			buy.waitMode = 3;
			buy.waitItem = item;
			buy.onlyActive = menus.shopMenu;
			steps.Add (buy);
		}
		Step mine = step ("tutorial_my_castle");
		mine.waitMode = 1;
		mine.waitActive = menus.myCastleMenu;
		// It starts in the shop: its Back button leads to the main menu's castle button.
		mine.onlyActive = menus.shopMenu;
		steps.Add (mine);
		if (item != null) {
			Step select = step ("tutorial_select");
			select.waitMode = 4;
			select.onlyActive = menus.myCastleMenu;
			steps.Add (select);
		}
		steps.Add (step ("tutorial_end"));
		tutorial.steps = steps.ToArray ();
	}
}
