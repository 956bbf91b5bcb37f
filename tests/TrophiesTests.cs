/*
 * Checks trophies with their leaderboard and achievement reports, the tutorial and its wait modes,
 * options, prompts, and analytics. Tests mostly change game data directly inside Game.Do, then
 * wait and read what the game shows or prints. Printed output is caught by swapping Console.Out,
 * which is how leaderboard, store and platform calls are checked. Trophy checks run in sequence:
 * each read closes the trophy screen, so the next read sees only a newly earned trophy.
 * Game.Restart between steps tests what was saved.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 17-19 and 22: trophies and achievements, tutorial, options and prompts, analytics.</summary>
public class TrophiesTests
{
    /// <summary>Runs the action with the game's printed output captured.</summary>
    static string Log(Action a)
    {
        var old = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        // The finally puts the old writer back even when an assertion inside the action throws, so
        // later output is not lost.
        try { a(); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    /// <summary>
    /// Marks the first n castles owned; throws if fewer than n castles exist.
    /// </summary>
    static void Own(int castles) { for (int i = 0; i < castles; i++) CastleAttrs.attrs.castlesAttrs[i].avalible = true; }

    /// <summary>
    /// Throws if no object of that name is found or it has no Button.
    /// </summary>
    static void Tap(string button) => Game.Do(() => GameObject.Find(button).GetComponent<Button>().onClick.Invoke());

    /// <summary>
    /// False both for a missing object and for an inactive one.
    /// </summary>
    static bool Shown(string obj) => GameObject.Find(obj)?.activeInHierarchy ?? false;

    /// <summary>The trophy screen's text after a second, then the screen is closed.</summary>
    static string Earned()
    {
        Game.Wait(1);
        // Null means no trophy screen appeared within the second.
        if (!Shown("TrophyScreen")) return null;
        string t = Game.Label("TrophyText");
        // Closing here is what lets the next call see only a new trophy.
        Tap("TrophyClose");
        return t;
    }

    [Fact]
    public void TrophiesOpenOnceLightUpAndAreReportedAsAchievementsAndScores()
    {
        Game.Start();
        Game.FinishTutorial();
        string log = Log(() =>
        {
            Game.Do(() => { foreach (var m in MonsterAttrs.attrs.monstersAttrs) m.know = true; });
            Assert.Equal("Trophy: you know every monster!", Earned());
            // A second read right away is null: each trophy opens its screen once.
            Assert.Null(Earned());
            Game.Do(() => Money.add(1000000));
            Assert.Equal("Trophy: a millionaire!", Earned());
            Game.Do(() => MonsterValues.collected = 1001);
            Assert.Equal("Trophy: 1,000 monsters caught!", Earned());
            Game.Do(() => Own(7));
            Assert.Equal("Trophy: lord of 7 castles!", Earned());
            // This one needs no data change; it appears once the four others are earned and the
            // fourth screen is closed.
            Assert.Equal("Trophy: collector of every trophy!", Earned());
            Assert.All(UnityEngine.Object.FindObjectsOfType<Trophy>(), t => Assert.True(t.GetComponent<Renderer>().enabled));
            Tap("SocialButton");
            Tap("LeaderboardButton");
            Tap("AchievementsButton");
        });
        // 1012000 is the starting 12,000 plus the 1,000,000 added; 1001 is the collected count set
        // above.
        Assert.Contains("score 1012000 on LEADERBOARD_ID_RICHEST", log);
        Assert.Contains("score 1001 on LEADERBOARD_ID_MONSTERS", log);
        Assert.Contains("PlayGames: leaderboard UI", log);
        Assert.Contains("PlayGames: achievements UI", log);
        IAchievement[] got = null;
        Social.LoadAchievements(a => got = a);
        Game.Wait(0.1f);
        // Five completed achievements, one for each trophy earned above.
        Assert.Equal(5, got.Count(a => a.completed));

        Game.Restart();
        // After a restart no trophy screen reopens, yet every trophy still shows lit.
        Assert.Null(Earned());
        Assert.All(UnityEngine.Object.FindObjectsOfType<Trophy>(), t => Assert.True(t.GetComponent<Renderer>().enabled));
    }

    [Fact]
    public void LastTrophyNeedsEveryOtherOneAndScoresKeepTheBest()
    {
        Game.Start();
        Game.FinishTutorial();
        string log = Log(() =>
        {
            Game.Do(() => { foreach (var m in MonsterAttrs.attrs.monstersAttrs) m.know = true; });
            Earned();
            Game.Do(() => Money.add(1000000));
            Earned();
            Game.Do(() => MonsterValues.collected = 1500);
            Earned();
            Game.Wait(1);
            // Dropping the count to 20 after 1500 must not lower the reported score.
            Game.Do(() => MonsterValues.collected = 20);
            Game.Wait(1);
        });
        // No castles were owned, so with only three trophies earned the last one stays off.
        Assert.Null(Earned());
        Assert.False(TrophyManager.isActive(4));
        Assert.Contains("score 1500 on LEADERBOARD_ID_MONSTERS", log);
        Assert.DoesNotContain("score 20 on", log);
    }

    [Fact]
    public void TutorialShowsStepsLocksOtherButtonsWaitsAndIsSavedWhenDone()
    {
        Game.Start();
        var options = GameObject.Find("OptionsButton").GetComponent<Button>();
        // While the tutorial runs, Options is locked but Next stays usable.
        Assert.False(options.interactable);
        Assert.True(GameObject.Find("NextButton").GetComponent<Button>().interactable);
        var steps = Game.Find<TutorialManager>().steps;
        // For each step the test checks it is current and its text is shown, then meets that
        // step's wait mode: 0 presses next, 1 first shows waiting alone does nothing, 2 owns a
        // castle, 3 adds an item, others select a tile.
        for (int i = 0; i < steps.Length; i++)
        {
            Step s = TutorialManager.getStep();
            Assert.Same(steps[i], s);
            Assert.Contains(s.text.get(), Game.Screen());
            if (s.waitMode == 0) Game.Send("TutorialManager", "nextStep");
            else if (s.waitMode == 1) { Game.Wait(0.5f); Assert.Same(s, TutorialManager.getStep()); Game.Send("MenuManager", "goMyBoatMenu"); }
            else if (s.waitMode == 2) Game.Do(() => CastleAttrs.get(s.waitCastle).avalible = true);
            else if (s.waitMode == 3) Game.Do(() => ItemsAttrs.get(s.waitItem).add(1));
            else Game.Do(() => Game.Find<Manager>().setSelect(new GameObject("Selected").AddComponent<TileObject>()));
            // The wait lets the step advance before the next pass checks it.
            Game.Wait(1);
        }
        Assert.True(TutorialManager.isFinish());
        Assert.True(options.interactable);
        Game.Restart();
        // The finished flag is saved, so the restart skips the tutorial.
        Assert.True(TutorialManager.isFinish());
        Assert.DoesNotContain("Welcome!", Game.Screen());
    }

    [Fact]
    public void EachWaitModeMovesOnOnlyWhenItsConditionHolds()
    {
        Game.Start();
        var tutorial = Game.Find<TutorialManager>();
        GameObject shown = new GameObject("Shown");
        // Inactive at first, so the mode 1 step cannot move on until the test shows it.
        shown.SetActive(false);
        CastleValues castle = CastleAttrs.attrs.castlesAttrs[0];
        var item = new GameObject("TestItem");
        item.AddComponent<ItemValues>();
        // Gives the mode 3 step and its condition an item under the name they use.
        Resources.register("Objects/Objects/TestItem", item);
        Step Wait(int mode) => new Step { text = new TextLang { keyName = "next" }, waitMode = mode, waitActive = shown, waitCastle = castle.name, waitItem = "TestItem" };
        // Condition i should move steps[i] to steps[i + 1]; the final mode 0 step is ended with
        // Yes.
        var steps = new[] { Wait(1), Wait(2), Wait(3), Wait(4), Wait(0) };
        Game.Do(() => tutorial.steps = steps);
        Action[] conditions = {
            () => shown.SetActive(true),
            () => castle.avalible = true,
            () => ItemsAttrs.get("TestItem").add(1),
            () => Game.Find<Manager>().setSelect(new GameObject("Selected").AddComponent<TileObject>()),
        };
        for (int i = 0; i < conditions.Length; i++)
        {
            // Waiting before the condition proves the step does not advance on its own.
            Game.Wait(0.5f);
            Assert.Same(steps[i], TutorialManager.getStep());
            Game.Do(conditions[i]);
            Game.Wait(0.5f);
            Assert.Same(steps[i + 1], TutorialManager.getStep());
        }
        Game.Send("TutorialManager", "Yes");
        Assert.True(TutorialManager.isFinish());
    }

    [Fact]
    public void OptionsMusicLanguageCreditsAndPrompts()
    {
        Game.Start();
        Game.FinishTutorial();
        Game.Send("MenuManager", "goDirect", "2,1,1");
        Game.Wait(1);
        Assert.Contains("Bed", Game.Screen());
        Game.Send("MenuManager", "goMainMenu");
        Game.Wait(1);
        Tap("OptionsButton");
        Game.Wait(1);
        Assert.Equal("Music", Game.Label("MusicLabel"));
        Assert.Equal("Language", Game.Label("LanguageLabel"));
        Game.Do(() => GameObject.Find("MusicToggle").GetComponent<Toggle>().isOn = false);
        Game.Wait(0.2f);
        // GetFloat returning false gives 0, which fails, so this also checks the parameter exists.
        Assert.Equal(-80f, Game.Find<Sounds>().musicMixer.GetFloat("Volume", out float v) ? v : 0);
        Game.Do(() => SmartLocalization.LanguageManager.Instance.ChangeLanguage("pt"));
        Assert.Equal("Música", Game.Label("MusicLabel"));
        Assert.Equal("Idioma", Game.Label("LanguageLabel"));
        Assert.Equal("Opções", Game.Label("OptionsMenuTitle"));
        // Every key in the English file, skipping lines starting with '#', must resolve after
        // switching to Portuguese.
        foreach (string line in Resources.Load<TextAsset>("Localization/Language.en").text.Split('\n').Where(l => l.Contains('=') && !l.StartsWith("#")))
            Assert.NotNull(TextLang.get(line.Split('=')[0]));
        foreach (string group in new[] { "Items", "Monsters", "Quests" })
            Assert.NotNull(Resources.Load<TextAsset>(group + "-pt"));
        Game.Send("MenuManager", "goDirect", "2,1,1");
        Game.Wait(1);
        // The same direct jump that showed "Bed" in English now shows the Portuguese text.
        Assert.Contains("Cama", Game.Screen());
        Game.Send("MenuManager", "goOptionsMenu");
        Game.Wait(1);
        Game.Do(() => SmartLocalization.LanguageManager.Instance.ChangeLanguage("en"));
        Tap("MoreGamesButton");
        Assert.Contains("Coming soon!", Game.Screen());
        Game.Send("MsgManager", "hide");
        Tap("CreditsButton");
        Game.Wait(1);
        Assert.Contains("Made by the castle team", Game.Screen());

        // Owning two castles brings the rate prompt on the main menu; after yes it is not shown
        // again.
        Game.Do(() => Own(2));
        Game.Send("MenuManager", "goMainMenu");
        Game.Wait(1);
        Assert.Contains("Do you like the game? Rate it!", Game.Screen());
        string log = Log(() => Game.Send("AskManager", "yes"));
        Assert.Contains("OpenURL: http://play.google.com/store/apps/details?id=", log);
        Game.Send("MenuManager", "goOptionsMenu");
        Game.Wait(1);
        Game.Send("MenuManager", "goMainMenu");
        Game.Wait(1);
        Assert.DoesNotContain("Rate it!", Game.Screen());

        // The cross-app button shows after 121 seconds; after no and a restart it stays hidden
        // past 125 seconds.
        Game.Wait(121);
        Assert.True(Shown("CrossAppButton"));
        Game.Send("CrossAppManager", "press");
        Assert.Contains("Try our other game?", Game.Screen());
        Game.Send("AskManager", "no");
        Game.Restart();
        // The music-off setting survives the restart.
        Assert.True(Game.Find<Sounds>().musicMixer.GetFloat("Volume", out v) && v == -80);
        Game.Wait(125);
        Assert.False(Shown("CrossAppButton"));
    }

    [Fact]
    public void AnalyticsGoesToBothWithParametersButNotPastLimits()
    {
        Game.Start();
        Game.FinishTutorial();
        var firebase = Firebase.Analytics.FirebaseAnalytics.logged;
        var unity = UnityEngine.Analytics.Analytics.sent;
        // Clearing first leaves only events from these two calls.
        Game.Do(() => { firebase.Clear(); unity.Clear(); Sounds.setMusic(false); Money.add(500); });
        // The same events reach both services, with parameters in each one's own shape.
        Assert.Contains("Music {item_name=off, quantity=1}", firebase);
        Assert.Contains("earn_virtual_currency {virtual_currency_name=Coins, value=500}", firebase);
        Assert.Contains(unity, e => e.Key == "Music" && (string)e.Value["name"] == "off");
        Assert.Contains(unity, e => e.Key == "Earn_Coins" && (int)e.Value["value"] == 500);

        // Visiting another player's castle (the visit itself is the social area's job).
        var viewUser = typeof(MultiplayerSocial).GetField("viewUser", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Game.Do(() => { viewUser.SetValue(MultiplayerSocial.instance, new PlayerInfo()); firebase.Clear(); unity.Clear(); Analytics.LogEvent("Music", "on"); });
        Assert.Empty(firebase);
        Assert.Empty(unity);
        // Set back to null so the later checks run in the normal state.
        Game.Do(() => viewUser.SetValue(MultiplayerSocial.instance, null));

        // With a balance this large, neither music nor coin events are sent.
        Game.Do(() => Money.add(20000000));
        Game.Wait(0.5f);
        Game.Do(() => { firebase.Clear(); unity.Clear(); Sounds.setMusic(true); Money.add(500); });
        Assert.Empty(firebase);
        Assert.Empty(unity);
    }
}
