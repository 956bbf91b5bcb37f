using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Online battle part of the Game scene: the battle buttons, the wait room, the ready and waiting
/// views and the give-up button on the map menu, MapScreen's names, scores and time, the end screen.
/// </summary>
public static partial class GameScene {
	static partial void battle () {
		MultiplayerBattleManager battle = roots.Find (o => o.name == "MultiplayerBattleManager").GetComponent<MultiplayerBattleManager> ();
		GameObject b = battle.gameObject;

		// Hidden while visiting, beside the players button.
		ShowHideMultiplayer mode = menus.mainMenu.GetComponentInChildren<ShowHideMultiplayer> (true);
		mode.normal = new GameObject[] { mode.normal [0], button (menus.mainMenu, "BattleButton", "battle", b, "StartBattle"),
			button (menus.mainMenu, "BattleRandomButton", "battle_random", b, "StartBattleRandom") };

		MultiplayerWaitRoomScreen wait = ui<MultiplayerWaitRoomScreen> (canvas, "WaitRoomScreen");
		ui<Image> (wait.gameObject, "WaitRoomBackground");
		wait.text = text (wait.gameObject, "WaitRoomText", "");
		wait.exitButton = button (wait.gameObject, "WaitRoomExit", "cancel", wait.gameObject, "exit");
		wait.gameObject.SetActive (false);
		battle.waitRoomScreen = wait;

		// On the map menu: ready before the match, waiting for the opponent, give up (not back) during it.
		battle.start = ui<Image> (menus.mapMenu, "BattleStart").gameObject;
		button (battle.start, "ReadyButton", "ready", b, "ready");
		battle.start.SetActive (false);
		battle.waiting_start = ui<Image> (menus.mapMenu, "BattleWaitingStart").gameObject;
		langText (battle.waiting_start, "BattleWaitingText", "waiting_players");
		battle.waiting_start.SetActive (false);
		ShowHideMultiplayer giveUp = ui<ShowHideMultiplayer> (menus.mapMenu, "BattleGiveUp");
		giveUp.battle = true;
		giveUp.normal = new GameObject[] { menus.mapMenu.GetComponentInChildren<BackButton> (true).gameObject };
		giveUp.multiplayer = new GameObject[] { button (giveUp.gameObject, "GiveUpButton", "give_up", b, "giveUp") };
		// In a battle the Back key asks to give up, as the hidden map Back would leave the match.
		giveUp.multiplayer [0].AddComponent<BackButton> ();

		MapScreen screen = menus.mapMenu.GetComponent<MapScreen> ();
		GameObject scores = ui<RectTransform> (menus.mapMenu, "BattleScores").gameObject;
		screen.youNameText = text (scores, "YouName", "");
		screen.opponentNameText = text (scores, "OpponentName", "");
		screen.youScoreText = score (scores, "YouScore");
		screen.opponentScoreText = score (scores, "OpponentScore");
		screen.timeText = text (scores, "BattleTime", "");
		giveUp.multiplayer = new GameObject[] { giveUp.multiplayer [0], scores };

		MultiplayerEndScreen end = ui<MultiplayerEndScreen> (canvas, "MultiplayerEndScreen");
		ui<Image> (end.gameObject, "EndBackground");
		end.win = langText (end.gameObject, "EndWin", "battle_win").gameObject;
		end.lose = langText (end.gameObject, "EndLose", "battle_lose").gameObject;
		end.draw = langText (end.gameObject, "EndDraw", "battle_draw").gameObject;
		end.totalView = ui<RectTransform> (end.gameObject, "EndTotal").gameObject;
		end.totalText = text (end.totalView, "EndTotalText", "");
		end.youScoreText = text (end.gameObject, "EndYouScore", "");
		end.opponentScoreText = text (end.gameObject, "EndOpponentScore", "");
		foreach (GameObject o in new GameObject[] { end.win, end.lose, end.draw, end.totalView, end.gameObject }) {
			o.SetActive (false);
		}
		battle.endScreen = end;
	}

	/// <summary>
	/// A score label that floats the points won beside it.
	/// </summary>
	static Text score (GameObject parent, string name) {
		Text t = text (parent, name, "0");
		ValueChangeAnim v = t.gameObject.AddComponent<ValueChangeAnim> ();
		v.text = text (t.gameObject, name + "Delta", "");
		v.animText = t;
		v.endPos = t.transform;
		return t;
	}
}
