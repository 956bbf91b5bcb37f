using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 21: online battle through the loopback match.</summary>
public class BattleTests
{
    static MultiplayerBattleManager Battle => MultiplayerBattleManager.instance;

    static void Press(string button) => Game.Do(() => GameObject.Find(button).GetComponent<Button>().onClick.Invoke());

    static void StartWithCastle()
    {
        Game.Start();
        Game.FinishTutorial();
        Game.Do(() => { CastleValues v = CastleAttrs.get("Keep"); v.avalible = true; Globals.castles.set(v.id); });
    }

    [Fact]
    public void LoopbackBattleEndsInDrawAndReturnsToMainMenu()
    {
        StartWithCastle();
        Press("BattleButton");
        Assert.Contains(TextLang.get("waiting_players"), Game.Screen());
        Game.Wait(0.15f);
        Assert.Contains(TextLang.get("preparing"), Game.Screen());
        Game.Wait(2);
        Assert.Equal(1, Globals.castles.actualCastle[1]);
        Assert.True(GameObject.Find("MapMenu").activeInHierarchy);
        Assert.Equal("Opponent", Game.Label("OpponentName"));
        Assert.NotEqual("", Game.Label("YouName"));
        Assert.StartsWith("Time: ", Game.Label("BattleTime"));
        Press("ReadyButton");
        Game.Wait(0.2f);
        Game.Do(() => Battle.addFishValue(50));
        Game.Wait(0.2f);
        Assert.Equal(("50", "50"), (Game.Label("YouScore"), Game.Label("OpponentScore")));
        Game.Wait(Battle.maxTime);
        Assert.Contains(TextLang.get("battle_draw"), Game.Screen());
        Assert.Equal(("50", "50"), (Game.Label("EndYouScore"), Game.Label("EndOpponentScore")));
        Game.Wait(6);
        Assert.True(GameObject.Find("MainMenu").activeInHierarchy);
        Assert.Equal(-1, Globals.castles.actualCastle[1]);
        Assert.False(Battle.active);
    }
}
