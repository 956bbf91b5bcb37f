using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Social part of the Game scene: the players button and the way back from a visit on the main
/// menu, the nickname screen, and the players menu with its search and its rows.
/// </summary>
public static partial class GameScene {
	static partial void players () {
		MultiplayerSocial social = roots.Find (o => o.name == "MultiplayerSocial").GetComponent<MultiplayerSocial> ();

		// Main menu: players (sign-in first) while at home, back to my castle while visiting.
		ShowHideMultiplayer mode = ui<ShowHideMultiplayer> (menus.mainMenu, "SocialButtons");
		mode.social = true;
		mode.normal = new GameObject[] { button (mode.gameObject, "PlayersButton", "players", social.gameObject, "login", true) };
		mode.multiplayer = new GameObject[] { button (mode.gameObject, "StopViewButton", "my_castle", social.gameObject, "stopViewUser") };

		// The nickname screen, opened by MultiplayerSocial after the social_desc message.
		PlayerCreateScreen create = ui<PlayerCreateScreen> (canvas, "PlayerCreateScreen");
		ui<Image> (create.gameObject, "PlayerCreateBackground");
		langText (create.gameObject, "PlayerCreateTitle", "players");
		create.nickInput = ui<InputField> (create.gameObject, "NickInput");
		button (create.gameObject, "NickConfirm", "ok", create.gameObject, "confirm");
		button (create.gameObject, "NickCancel", "cancel", create.gameObject, "cancel");
		create.gameObject.SetActive (false);
		social.nickScreen = create.gameObject;
		social.playersScreen = menus.playersMenu;

		// Players menu: a name prefix, the search, one row a player found (a row's view visits).
		PlayersFindScreen find = ui<PlayersFindScreen> (menus.playersMenu, "PlayersFindScreen");
		find.inputText = ui<InputField> (find.gameObject, "PlayersInput");
		button (find.gameObject, "FindButton", "find", find.gameObject, "find");
		find.contentArea = ui<GridLayoutGroup> (ui<ScrollRect> (find.gameObject, "PlayersScroll").gameObject, "PlayersList").transform;
		GameObject row = prefab ("DataCloudItem");
		row.AddComponent<RectTransform> ();
		row.AddComponent<Image> ();
		find.itemBase = row.AddComponent<DataCloudItem> ();
		find.itemBase.nameText = text (row, "PlayerName", "");
	}
}
