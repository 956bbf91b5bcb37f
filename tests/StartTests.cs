/*
 * Drives the game through the Game harness to check start-up, menu moves, the back key and saving
 * across a restart. Each test calls Game.Start, and most then clear the tutorial with
 * FinishTutorial. Steps send named messages to manager objects and wait simulated seconds so
 * transitions can end, then read screen text or single labels. Game.Restart reloads from what was
 * stored, so assertions after it test saved state rather than in-memory values.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1-3: start, menus, save and restore.</summary>
public class StartTests
{
    [Fact]
    public void StartShowsMainMenuWithStartingMoneyAndTutorial()
    {
        Game.Start();
        string screen = Game.Screen();
        // A fresh start shows 12,000 money, 2 premium, rank 1 and the tutorial's welcome.
        Assert.Contains("Main menu", screen);
        Assert.Contains("12,000", screen);
        Assert.Equal("2", Game.Label("PremiumMoneyText"));
        Assert.Equal("1", Game.Label("RankText"));
        Assert.Contains("Welcome!", screen);
    }

    [Fact]
    public void MenusOpenAndBackKeyGoesBackThenAsksToQuit()
    {
        Game.Start();
        Game.FinishTutorial();
        // The shop's hint (a 1 in 5 roll a visit, once) goes to the gems page.
        for (int i = 0; i < 60 && GameObject.Find("MsgGoScreen") == null; i++) { Game.Send("MenuManager", "goShopMenu"); Game.Wait(1); }
        // The loop gives up after 60 visits, so this fails if the hint never rolled.
        Assert.Equal("Buy it in the shop", Game.Label("MsgGoText"));
        Game.Send("MsgGoManager", "go");
        Game.Wait(1);
        Assert.Contains("Watch a video for gems", Game.Screen());
        // After the direct jump the shop shows with page 1 active and page 0 gone, as the next
        // assertions check.
        Game.Send("MenuManager", "goDirect", "2,1,0.5");
        Game.Wait(1);
        Assert.Contains("Shop", Game.Screen());
        Assert.True(GameObject.Find("ShopSwapPage1").activeInHierarchy);
        Assert.Null(GameObject.Find("ShopSwapPage0"));

        Game.Send("MenuManager", "goOptionsMenu");
        Game.Wait(1);
        Game.Send("MenuManager", "goCreditsMenu");
        Game.Wait(1);
        Assert.Contains("Credits", Game.Screen());
        // From Credits, Cancel goes back one level to Options rather than to the main menu.
        Input.press("Cancel");
        Game.Wait(1);
        Assert.True(GameObject.Find("OptionsMenu").activeInHierarchy);
        Assert.Null(GameObject.Find("CreditsMenu"));

        Game.Send("MenuManager", "goMainMenu");
        Game.Wait(1);
        MsgManager.show("hello");
        // With a message open, Cancel closes the message first instead of asking to quit.
        Input.press("Cancel");
        Game.Wait(0.2f);
        Assert.DoesNotContain("hello", Game.Screen());

        // A second Cancel on the main menu, with nothing open, brings the quit question.
        Input.press("Cancel");
        Game.Wait(0.2f);
        Assert.Contains("Quit the game?", Game.Screen());
        Game.Send("AskManager", "yes");
        Assert.True(Player.quitting);
    }

    [Fact]
    public void ProgressSurvivesRestartAndSaveIsScrambled()
    {
        Game.Start();
        Game.FinishTutorial();
        // 12,000 minus 2,000 should read 10,000 after the restart; the wait lets the removal
        // settle first.
        Game.Do(() => Money.remove(2000, null, "test"));
        Game.Wait(1);
        Game.Restart();
        Assert.Equal("10,000", Game.Label("MoneyText"));
        Assert.Equal("2", Game.Label("PremiumMoneyText"));
        Assert.DoesNotContain("Welcome!", Game.Screen());
        // The saved file must not hold the key names "money" or "Tutorial" as plain text.
        string saved = File.ReadAllText(Path.Combine(Game.data, "PlayerPrefs.txt"));
        Assert.DoesNotContain("money", saved);
        Assert.DoesNotContain("Tutorial", saved);
    }

    [Fact]
    public void SecondTransitionWhileOneRunsEndsTheFirst()
    {
        Game.Start();
        Game.FinishTutorial();
        // The second transition is sent with no wait, so the first is still running.
        Game.Send("MenuManager", "goShopMenu");
        Game.Send("MenuManager", "goOptionsMenu");
        Game.Wait(1);
        // The null-coalescing covers ShopMenu being gone entirely as well as inactive.
        Assert.False(GameObject.Find("ShopMenu")?.activeInHierarchy ?? false);
        Assert.True(GameObject.Find("OptionsMenu").activeInHierarchy);
        Assert.Same(GameObject.Find("OptionsMenu"), Transition.actual());
    }
}
