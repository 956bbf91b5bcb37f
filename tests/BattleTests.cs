/*
 * Drives the multiplayer battle end to end through the loopback match. Each test starts a fresh
 * game through Game, presses buttons inside frames, advances time with Game.Wait, and reads labels
 * and screen text to check each phase. Opponent messages are injected by calling
 * OnRealTimeMessageReceived with byte payloads built by Msg, so scores and end results can be set
 * without a second player. The order of presses and waits matters, because each assertion reads
 * the state reached after the wait before it.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 21: online battle through the loopback match.</summary>
public class BattleTests
{
    static MultiplayerBattleManager Battle => MultiplayerBattleManager.instance;

    /// <summary>
    /// GameObject.Find only returns active objects, so pressing a hidden button fails with a null
    /// reference instead of silently doing nothing.
    /// </summary>
    static void Press(string button) => Game.Do(() => GameObject.Find(button).GetComponent<Button>().onClick.Invoke());

    /// <summary>
    /// Gives a fresh game with the Keep owned and current, which the battle needs before it loads
    /// castles.
    /// </summary>
    static void StartWithCastle()
    {
        Game.Start();
        Game.FinishTutorial();
        Game.Do(() => { CastleValues v = CastleAttrs.get("Keep"); v.avalible = true; Globals.castles.set(v.id); });
    }

    [Fact]
    public void LoopbackBattleEndsInDrawAndReturnsToMainMenu()
    {
        Game.Start();
        Game.FinishTutorial();
        // No castle is owned at this point, yet after 2.5 s the map menu is still expected to be
        // shown.
        Press("BattleButton");
        Game.Wait(2.5f);
        Assert.True(GameObject.Find("MapMenu").activeInHierarchy);

        // Starts over in a new data folder, this time with a castle, so the rest of the test runs
        // on a clean save.
        StartWithCastle();
        // Puts a bed on the current castle's first floor so that the castle has content to send.
        Game.Do(() => Globals.castles.get().floors[0].GetComponentInChildren<TileMapLayer>(true).placeObject(Object.Instantiate(ItemsAttrs.get("Bed").o).GetComponent<TileObject>(), 1, 2, 0));
        Press("BattleButton");
        Assert.Contains(TextLang.get("waiting_players"), Game.Screen());
        // 0.15 s is enough for the waiting text to change to the preparing text. The further 2 s
        // lets the opponent's castle load into slot 1.
        Game.Wait(0.15f);
        Assert.Contains(TextLang.get("preparing"), Game.Screen());
        Game.Wait(2);
        // 1 is the Keep's id, so the opponent's slot now holds the castle this player sent.
        Assert.Equal(1, Globals.castles.actualCastle[1]);
        Assert.True(GameObject.Find("MapMenu").activeInHierarchy);
        Assert.Equal("Opponent", Game.Label("OpponentName"));
        Assert.NotEqual("", Game.Label("YouName"));
        Assert.StartsWith("Time: ", Game.Label("BattleTime"));
        Assert.DoesNotContain(TextLang.get("no_monsters"), Game.Screen());
        // The map buttons stay hidden until Ready is pressed.
        Assert.Null(GameObject.Find("MapButtons"));
        Press("ReadyButton");
        Game.Wait(0.2f);
        Assert.NotNull(GameObject.Find("MapButtons"));
        // In the loopback match the value added here also shows as the opponent's score, as the
        // next assertion requires.
        Game.Do(() => Battle.addMonsterValue(50));
        Game.Wait(0.2f);
        Assert.Equal(("50", "50"), (Game.Label("YouScore"), Game.Label("OpponentScore")));
        // Waiting the whole battle time with equal scores must end in a draw.
        Game.Wait(Battle.maxTime);
        Assert.Contains(TextLang.get("battle_draw"), Game.Screen());
        Assert.Equal(("50", "50"), (Game.Label("EndYouScore"), Game.Label("EndOpponentScore")));
        // Six seconds after the end screen the game must be back in the main menu, with the
        // opponent's slot emptied to -1 and the battle inactive.
        Game.Wait(6);
        Assert.True(GameObject.Find("MainMenu").activeInHierarchy);
        Assert.Equal(-1, Globals.castles.actualCastle[1]);
        Assert.False(Battle.active);
    }

    /// <summary>
    /// Packs a message as one kind byte followed by each int as 4 BitConverter bytes. For example,
    /// Msg(1, 100, 300) is 9 bytes, with the values at offsets 1 and 5.
    /// </summary>
    static byte[] Msg(byte kind, params int[] values)
    {
        var m = new byte[1 + 4 * values.Length];
        m[0] = kind;
        for (int i = 0; i < values.Length; i++) System.BitConverter.GetBytes(values[i]).CopyTo(m, 1 + 4 * i);
        return m;
    }

    /// <summary>A started match (both ready) with the given scores, before any end message.</summary>
    static void Started(int you, int opponent)
    {
        StartWithCastle();
        Press("BattleButton");
        Game.Wait(2.5f);
        Press("ReadyButton");
        Game.Wait(0.2f);
        Game.Do(() => { Battle.youScore = you; Battle.OnRealTimeMessageReceived(true, "p_opponent", Msg(2, opponent)); });
    }

    [Fact]
    public void OpponentsEndMessageGivesWinPaidInCoinsOrLoss()
    {
        Started(300, 100);
        // The kind-1 message is the opponent's end message. With 300 against 100 the player wins,
        // and the total 400 shown equals the two scores added together.
        Game.Do(() => Battle.OnRealTimeMessageReceived(true, "p_opponent", Msg(1, 100, 300)));
        Assert.Contains(TextLang.get("battle_win"), Game.Screen());
        Assert.Equal("400", Game.Label("EndTotalText"));
        Game.Wait(3);
        Assert.Equal("12,400", Game.Label("MoneyText"));

        // An opponent score of int.MaxValue must be kept and shown unchanged after the end
        // message, not wrapped by any arithmetic.
        Started(5, int.MaxValue);
        Assert.Equal(int.MaxValue, Battle.opponentScore);
        Game.Do(() => Battle.OnRealTimeMessageReceived(true, "p_opponent", Msg(1, -7, 5)));
        Assert.Contains(TextLang.get("battle_lose"), Game.Screen());
        Assert.Equal(int.MaxValue.ToString(), Game.Label("EndOpponentScore"));
    }

    [Fact]
    public void GiveUpAfterStartScoresZeroAndCancelBeforeStartLeaves()
    {
        Started(50, 10);
        // Cancelling after both players are ready asks for confirmation. Answering yes gives up,
        // leaving the player's score at 0 while the opponent keeps 10.
        Input.press("Cancel");
        Game.Wait(0.2f);
        Assert.True(GameObject.Find("MapMenu").activeInHierarchy);
        Assert.Contains(TextLang.get("are_you_sure"), Game.Screen());
        Game.Send("AskManager", "yes");
        Game.Wait(0.2f);
        Assert.Equal(("0", "10"), (Game.Label("EndYouScore"), Game.Label("EndOpponentScore")));
        Game.Wait(6);

        Press("BattleButton");
        // Exiting the waiting room before a match starts leaves without a battle and closes the
        // waiting screen.
        Press("WaitRoomExit");
        Game.Wait(1);
        Assert.False(Battle.active);
        Assert.Null(GameObject.Find("WaitRoomScreen"));
    }

    [Fact]
    public void FailedRoomAndPrepareTimeoutSayMultiplayerFailed()
    {
        StartWithCastle();
        Press("BattleButton");
        // A failed room connection must report the failure and leave the battle inactive.
        Game.Do(() => Battle.OnRoomConnected(false));
        Game.Wait(1);
        Assert.Contains(TextLang.get("multiplayer_failed"), Game.Screen());
        Assert.False(Battle.active);

        Game.Send("MsgManager", "hide");
        Press("BattleRandomButton");
        // The room is left and then reported as connected, so no opponent ever prepares. The
        // battle stays active until prepareTimeout passes, then fails.
        Game.Do(() => { PlayGamesPlatform.Instance.RealTime.LeaveRoom(); Battle.OnRoomConnected(true); });
        Game.Wait(Battle.prepareTimeout - 1);
        Assert.True(Battle.active);
        Game.Wait(2);
        Assert.Contains(TextLang.get("multiplayer_failed"), Game.Screen());
        Assert.False(Battle.active);
    }
}
