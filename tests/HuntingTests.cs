using System.Linq;
using UnityEngine;
using Xunit;

public class HuntingTests
{
    static MapLayer Objects() => Game.Find<Map>().objects;

    /// <summary>The player's castle (the castles' content when there is one) holds the monsters.</summary>
    static CastleValues OwnCastle()
    {
        var a = CastleAttrs.attrs;
        if (a.castlesAttrs.Length == 0)
        {
            var v = new GameObject("TestCastle").AddComponent<CastleValues>();
            v.capacity = 5;
            a.castlesAttrs = new[] { v };
        }
        Globals.castles.actualCastle[0] = a.castlesAttrs[0].id;
        return a.castlesAttrs[0];
    }

    static void Forest()
    {
        Game.Start();
        Game.FinishTutorial();
        Game.Do(() => MenuManager.instance.goMapMenu("Forest"));
        Game.Wait(1);
    }

    /// <summary>Clicks when the player's bar is above (win) or below (lose) the monster's, until the battle ends.</summary>
    static void Fight(bool win)
    {
        var c = Game.Find<MonsterCatchManager>();
        for (int i = 0; i < 400 && c.screen.activeSelf; i++)
        {
            float d = c.battleYouBar.value - c.battleMonsterBar.value;
            if (win ? d > 0.5f : d < -0.5f)
            {
                Game.Send("MonsterCatchManager", "click");
                Game.Wait(1.1f);
            }
            else
                Game.Wait(0.1f);
        }
        Game.Wait(1.5f);
    }

    [Fact]
    public void MonstersAppearOnTheMap()
    {
        Game.Start();
        Game.FinishTutorial();
        Game.Do(() => MenuManager.instance.goMapMenu("Forest"));
        Game.Wait(10);
        Assert.NotNull(Game.Find<Map>());
        Assert.Contains(Objects().getObjects(), o => o.GetComponent<MonsterJump>() != null);
    }

    [Fact]
    public void TappingAMonsterStartsABattleThatCanBeWon()
    {
        Game.Start();
        Game.FinishTutorial();
        Game.Do(() => MenuManager.instance.goMapMenu("Forest"));
        Game.Wait(1);
        OwnCastle();
        Game.Do(() => MonsterCatchManager.startHunt("Goblin"));
        Game.Wait(1.5f);
        Assert.Contains("Goblin", Game.Screen());
        Assert.Contains("Size: ", Game.Screen());
        Fight(true);
        var goblin = MonsterAttrs.get("Goblin");
        Assert.True(1 == goblin.quantity, Game.Screen());
        Assert.True(goblin.know);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LosingCollectsNothing()
    {
        Forest();
        OwnCastle();
        Game.Do(() => MonsterCatchManager.startHunt("Goblin"));
        Fight(false);
        var c = Game.Find<MonsterCatchManager>();
        Assert.True(c.loose.activeSelf && !c.win.activeSelf && !c.screen.activeSelf);
        Assert.Equal(0, MonsterAttrs.get("Goblin").quantity);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void MonsterLimitRefusesTheCatch()
    {
        Forest();
        var castle = OwnCastle();
        var m = MonsterAttrs.get("Wolf");
        m.quantity = castle.capacity;
        Game.Do(() => m.add(1.5f));
        Assert.Equal(castle.capacity, m.quantity);
        Assert.Contains("no room", Game.Screen());
        Assert.False(m.add(1) && m.quantity > castle.capacity);
    }

    [Fact]
    public void ProbabilityFollowsWeaponRankAndBaitBoostsItsRarity()
    {
        Forest();
        // Sword rank 1 of 3: rarity 1 and 2 keep their prob, rarity 3 and 4 none, rarity 5 fixed.
        Assert.Equal(300, MonsterAttrs.getProb("Goblin"));
        Assert.Equal(200, MonsterAttrs.getProb("Wolf"));
        Assert.Equal(0, MonsterAttrs.getProb("Troll"));
        Assert.Equal(20, MonsterAttrs.getProb("Phoenix"));
        Globals.weapons.actual = 2;
        Assert.Equal((int)(100 * (1 - 2 / 3f) + 500 * 2 / 3f), MonsterAttrs.getProb("Troll"));
        Globals.weapons.actual = 0;
        // Dry ground by day in the forest: Goblin 300, Wolf 200, Troll 0, Phoenix 20.
        int Count(string name) { Random.InitState(1); int n = 0; for (int k = 0; k < 2000; k++) if (MonsterMap.selectMonster(5, 5) == name) n++; return n; }
        int wolves = Count("Wolf");
        Assert.InRange(wolves, 2000 * 200 / 520 - 100, 2000 * 200 / 520 + 100);
        var bait = new GameObject("Bait").AddComponent<BaitValues>();
        bait.type = 0; bait.boost = 300; bait.duration = 60;
        typeof(BaitManager).GetField("actual", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(Game.Find<BaitManager>(), bait);
        Assert.InRange(Count("Wolf"), 2000 * 500 / 820 - 100, 2000 * 500 / 820 + 100);
        // Water cells (lines 0 and 1) draw the aquatic Kelpie.
        Assert.Equal("Kelpie", MonsterMap.selectMonster(0, 3));
    }

    [Fact]
    public void BattleValueBoundsAndExhaust()
    {
        var v = new GameObject("V").AddComponent<BattleValue>();
        v.valueText = new GameObject("T").AddComponent<UnityEngine.UI.Text>();
        v.valueText.gameObject.AddComponent<Animator>();
        v.minText = new GameObject("Min").AddComponent<UnityEngine.UI.Text>(); v.maxText = new GameObject("Max").AddComponent<UnityEngine.UI.Text>();
        v.valueView = new GameObject("W");
        v.gameObject.AddComponent<RectTransform>();
        v.start(8, 0);
        v.addValue(7.95f);
        Assert.True(v.win());
        v.addValue(-20);
        Assert.True(v.lose());
        Assert.Equal(-8, v.value);
        v.subResistance = 2;
        v.updateSubResistance();
        Assert.Equal(-3, v.value);
        Assert.Equal("+4", v.maxText.text);
    }

    [Fact]
    public void ContainerAppearsAfterItsDelayAndPays()
    {
        Game.Start();
        Assert.Null(ContainerManager.getSpawn());
        Game.FinishTutorial();
        Game.Wait(1);
        Assert.Null(ContainerManager.getSpawn());
        Game.Wait(120);
        Game.Do(() => MenuManager.instance.goMapMenu("Forest"));
        Game.Wait(1);
        var box = Object.FindObjectOfType<Container>();
        Assert.NotNull(box);
        Assert.Null(ContainerManager.getSpawn());
        float coins = Money.get(), gems = PremiumMoney.get();
        Game.Do(() => box.SendMessage("OnClick"));
        Assert.True(Money.get() > coins || PremiumMoney.get() > gems || box.reward.stars > 0);
    }
}
