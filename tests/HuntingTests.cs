/*
 * Exercises the hunting map: monster spawning, the catch battle, monster limits, weighted monster
 * choice by weapon, bait, time of day and cell, powerups, containers and cabins. Most tests open
 * the Forest map through Forest, give the catches a castle with OwnCastle, then start a hunt
 * directly with startHunt and play it with Fight, or drive the menus with Game.Send.
 * Random.InitState pins the draws before counting, and private fields are set by reflection where
 * needed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class HuntingTests
{
    /// <summary>
    /// The map's object layer holds spawned monsters, containers and cabins.
    /// </summary>
    static MapLayer Objects() => Game.Find<Map>().objects;

    /// <summary>The player's castle (the castles' content when there is one) holds the monsters.</summary>
    static CastleValues OwnCastle()
    {
        var a = CastleAttrs.attrs;
        // If no castles are configured, one test castle with capacity 5 is created so that catches
        // have somewhere to go.
        if (a.castlesAttrs.Length == 0)
        {
            var v = new GameObject("TestCastle").AddComponent<CastleValues>();
            v.capacity = 5;
            a.castlesAttrs = new[] { v };
        }
        // Makes that castle current in slot 0.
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
    internal static void Fight(bool win)
    {
        var c = Game.Find<MonsterCatchManager>();
        // Gives up after 400 rounds, or stops as soon as the battle screen closes. At most that is
        // 400 waits of 1.1 s.
        for (int i = 0; i < 400 && c.screen.activeSelf; i++)
        {
            float d = c.battleYouBar.value - c.battleMonsterBar.value;
            // Clicks only when the bars differ by more than 0.5 in the wanted direction. After a
            // click it waits 1.1 s; otherwise it polls every 0.1 s.
            if (win ? d > 0.5f : d < -0.5f)
            {
                Game.Send("MonsterCatchManager", "click");
                Game.Wait(1.1f);
            }
            else
                Game.Wait(0.1f);
        }
        // Lets the result screen appear and settle after the battle ends.
        Game.Wait(1.5f);
    }

    [Fact]
    public void MonstersAppearOnTheMap()
    {
        Game.Start();
        Game.FinishTutorial();
        Game.Do(() => MenuManager.instance.goMapMenu("Forest"));
        // Ten seconds on the forest map is enough for at least one monster to spawn.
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
        // Starts the hunt directly instead of tapping a moving monster on the map.
        Game.Do(() => MonsterCatchManager.startHunt("Goblin"));
        Game.Wait(1.5f);
        Assert.Contains("Goblin", Game.Screen());
        Assert.Contains("Size: ", Game.Screen());
        Assert.Null(GameObject.Find("MapButtons"));
        Fight(true);
        Assert.NotNull(GameObject.Find("MapButtons"));
        var goblin = MonsterAttrs.get("Goblin");
        // Winning adds one Goblin and marks it as known. The time scale must be 1 once the battle
        // is over.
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
        // After losing, only the lose view remains, and no Goblin is added.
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
        // Fills the Wolf count up to the castle's capacity, so the next add must be refused with
        // the no-room message.
        m.quantity = castle.capacity;
        Game.Do(() => m.add(1.5f));
        Assert.Equal(castle.capacity, m.quantity);
        Assert.Contains("no room", Game.Screen());
        // Passes as long as adding one more does not both succeed and exceed the capacity.
        Assert.False(m.add(1) && m.quantity > castle.capacity);
    }

    [Fact]
    public void ProbabilityFollowsWeaponRankAndBaitBoostsItsRarity()
    {
        Forest();
        // Sword rank 1 of 3: rarity 1 and 2 keep their prob, rarity 3 and 4 none, rarity 5 fixed.
        Assert.Equal(300, MonsterAttrs.getProb("Goblin"));
        // At rank 2 of 3, the Troll's value is 100 × (1 − 2/3) + 500 × 2/3 = 33.3 + 333.3, which
        // is cast to 366.
        Assert.Equal(200, MonsterAttrs.getProb("Wolf"));
        Assert.Equal(0, MonsterAttrs.getProb("Troll"));
        Assert.Equal(20, MonsterAttrs.getProb("Phoenix"));
        Globals.weapons.actual = 2;
        Assert.Equal((int)(100 * (1 - 2 / 3f) + 500 * 2 / 3f), MonsterAttrs.getProb("Troll"));
        Globals.weapons.actual = 0;
        // Dry ground by day in the forest: Goblin 300, Wolf 200, Troll 0, Phoenix 20.
        int Count(string name) { Random.InitState(1); int n = 0; for (int k = 0; k < 2000; k++) if (MonsterMap.selectMonster(5, 5) == name) n++; return n; }
        // Each count reseeds, so the draws repeat exactly. The weights sum to 300 + 200 + 0 + 20 =
        // 520, so about 2000 × 200 / 520 = 769 Wolves, give or take 100.
        int wolves = Count("Wolf");
        Assert.InRange(wolves, 2000 * 200 / 520 - 100, 2000 * 200 / 520 + 100);
        var bait = new GameObject("Bait").AddComponent<BaitValues>();
        bait.type = 0; bait.boost = 300; bait.duration = 60;
        // The active bait is a private field set by reflection. The expected count assumes the
        // Wolf weight rises by 300 to 500 and the total to 820, so 2000 × 500 / 820 = 1219.
        typeof(BaitManager).GetField("actual", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(Game.Find<BaitManager>(), bait);
        Assert.InRange(Count("Wolf"), 2000 * 500 / 820 - 100, 2000 * 500 / 820 + 100);
        // Water cells (lines 0 and 1) draw the aquatic Kelpie.
        Assert.Equal("Kelpie", MonsterMap.selectMonster(0, 3));
    }

    [Fact]
    public void BattleValueBoundsAndExhaust()
    {
        // Builds a BattleValue by hand with every referenced field filled in, without starting the
        // game.
        var v = new GameObject("V").AddComponent<BattleValue>();
        v.valueText = new GameObject("T").AddComponent<UnityEngine.UI.Text>();
        v.valueText.gameObject.AddComponent<Animator>();
        v.minText = new GameObject("Min").AddComponent<UnityEngine.UI.Text>(); v.maxText = new GameObject("Max").AddComponent<UnityEngine.UI.Text>();
        v.valueView = new GameObject("W");
        v.gameObject.AddComponent<RectTransform>();
        v.start(8, 0);
        v.addValue(7.95f);
        Assert.True(v.win());
        // 7.95 − 20 = −12.05 is held at −8, the negative of the 8 passed to start.
        v.addValue(-20);
        Assert.True(v.lose());
        Assert.Equal(-8, v.value);
        v.subResistance = 2;
        // Raising subResistance to 2 moves the value to −3 and the max label to "+4".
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
        // No container spawns before the tutorial ends, nor one second after it.
        Assert.Null(ContainerManager.getSpawn());
        Game.Wait(120);
        Game.Do(() => MenuManager.instance.goMapMenu("Forest"));
        Game.Wait(1);
        var box = Object.FindObjectOfType<Container>();
        Assert.NotNull(box);
        // Once the box is on the map, the pending spawn is cleared.
        Assert.Null(ContainerManager.getSpawn());
        float coins = Money.get(), gems = PremiumMoney.get();
        Game.Do(() => box.SendMessage("OnClick"));
        // A box pays coins, gems or stars; any one of them passes.
        Assert.True(Money.get() > coins || PremiumMoney.get() > gems || box.reward.stars > 0);
        Game.Wait(0.5f);
        Assert.Contains(TextLang.get("found"), Game.Screen());
        Assert.Null(Object.FindObjectOfType<Container>());
        Assert.DoesNotContain(Objects().getObjects(), o => o.GetComponent<Container>() != null);
        // No new spawn 110.5 s after the click, but one by 121.5 s.
        Game.Wait(110);
        Assert.Null(ContainerManager.getSpawn());
        Game.Wait(11);
        Assert.NotNull(ContainerManager.getSpawn());
    }

    /// <summary>
    /// Same lookup as Entry in the castle tests: the first active object of the type with that
    /// name.
    /// </summary>
    static T Item<T>(string name) where T : BaseItem => Object.FindObjectsOfType<T>().First(i => i.name == name);

    /// <summary>
    /// Sets the private hour field of TimeSystem. Hour 22 counts as night for the checks below.
    /// </summary>
    static void SetTime(float hour) =>
        typeof(TimeSystem).GetField("time", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Game.Find<TimeSystem>(), hour);

    [Fact]
    public void ChoosingAnotherWeaponChangesTheBarRanges()
    {
        Forest();
        OwnCastle();
        // Makes the second weapon available so that the Axe can be selected in the weapon list.
        Globals.weapons.weapons[1].available = true;
        Game.Send("MapMenu", "selectWeapons");
        Game.Wait(0.2f);
        Game.Do(() => Item<WeaponSelectItem>("Axe").SendMessage("select"));
        Assert.Equal(1, Globals.weapons.actual);
        Game.Do(() => MonsterCatchManager.startHunt("Goblin"));
        var bar = Game.Find<MonsterCatchManager>().battleYouBar;
        // With the Axe, the player's bar range is 3 to 6.
        Assert.Equal((3f, 6f), (bar.minValue, bar.maxValue));
    }

    [Fact]
    public void UsingABaitShowsItsTimerAndBoostsItsRarity()
    {
        Forest();
        // Reseeds to 2 before each count, so the counts before and after the bait compare the same
        // draws.
        int Wolves() { Random.InitState(2); return Enumerable.Range(0, 1000).Count(k => MonsterMap.selectMonster(5, 5) == "Wolf"); }
        int before = Wolves();
        ItemsAttrs.get("UncommonBait").count = 1;
        Game.Send("MapMenu", "selectBaits");
        Game.Wait(0.2f);
        Game.Do(() => Item<BaitUseItem>("UncommonBait").SendMessage("use"));
        Assert.Equal(0, ItemsAttrs.get("UncommonBait").count);
        // The bait timer must read between 1:58 and 2:00 just after use.
        Assert.Matches("^1:5[89]$|^2:00$", Game.Label("BaitTime"));
        Assert.True(Wolves() > before + 100);
    }

    [Fact]
    public void PowerupsChangeTheBattleAndAreUsedUp()
    {
        Forest();
        OwnCastle();
        foreach (var p in new[] { "Boost", "Slow", "Exhaust" }) ItemsAttrs.get(p).count = 1;
        Game.Do(() => MonsterCatchManager.startHunt("Goblin"));
        Game.Wait(1.2f);
        var c = Game.Find<MonsterCatchManager>();
        // Records the values before the powerups are used, so each change can be checked against
        // its own start.
        float min = c.battleYouBar.minValue, pull = c.battleValue.pullForce, sub = c.battleValue.subResistance;
        foreach (var p in new[] { "Boost", "Slow", "Exhaust" }) Game.Send("Powerup" + p, "use");
        Assert.Equal(min + 2, c.battleYouBar.minValue);
        // Compared to 3 decimal places, since 0.75 × pull is a float product.
        Assert.Equal(pull * 0.75f, c.battleValue.pullForce, 3);
        Assert.Equal(sub + 0.5f, c.battleValue.subResistance);
        Assert.Equal(0, ItemsAttrs.get("Boost").count);
        Assert.Equal("0", Game.Label("PowerupBoostCount"));
        // An empty powerup shows a count of "0" and disables its button.
        Assert.False(GameObject.Find("PowerupBoostButton").GetComponent<UnityEngine.UI.Button>().interactable);
    }

    [Fact]
    public void DayAndNightBringTheirOwnMonsters()
    {
        Forest();
        Assert.Equal(new[] { "Goblin", "Wolf", "Troll", "Phoenix" }, MonsterMap.getMonsters(5, 5));
        SetTime(22);
        Assert.Equal(new[] { "Bat", "Troll", "Ghost", "Phoenix" }, MonsterMap.getMonsters(5, 5));
        // Only objects spawned after switching to night are checked. Passing the name as the
        // message makes a failure name the monster.
        var old = Objects().getObjects().ToList();
        Game.Wait(10);
        var names = Objects().getObjects().Except(old).Select(o => o.GetComponent<MonsterJump>()).Where(j => j != null).Select(j => j.monsterName).ToList();
        Assert.NotEmpty(names);
        Assert.All(names, n => Assert.True(MonsterAttrs.get(n).night, n));
    }

    /// <summary>Drags a cabin from the map's cabins panel onto cell (5, 5).</summary>
    static HuntCabinObject PlaceCabin(string name)
    {
        ItemsAttrs.get(name).count = 1;
        Game.Send("MapMenu", "selectCastles");
        Game.Wait(0.2f);
        var d = Item<DragDropObject>(name);
        // The drop target is the screen point of tile (5, 5)'s world position.
        Vector2 from = d.baseImage.transform.position, to = Camera.main.WorldToScreenPoint(Objects().tileMap.tileToPoint(5, 5));
        Game.Do(() => d.OnBeginDrag(new PointerEventData(EventSystem.current) { position = from }));
        Game.Do(() => d.OnDrag(new PointerEventData(EventSystem.current) { position = to }));
        Game.Do(() => d.OnEndDrag(new PointerEventData(EventSystem.current) { position = to }));
        Assert.Equal(0, ItemsAttrs.get(name).count);
        // Single fails unless exactly one cabin is on the map.
        return Objects().getObjects().Select(o => o.GetComponent<HuntCabinObject>()).Single(h => h != null);
    }

    /// <summary>A tap on the map at a world point, through the map menu's Manager.</summary>
    static void TapMap(Vector3 at) => Game.Do(() => GameObject.Find("MapManager").GetComponent<Manager>().OnPointerClick(new PointerEventData(EventSystem.current) { position = Camera.main.WorldToScreenPoint(at) }));

    /// <summary>
    /// The fill is the x scale of the only active cabin panel's bar.
    /// </summary>
    static float Bar() => Object.FindObjectsOfType<HuntCabinUI>().Single(u => u.gameObject.activeInHierarchy).bar.transform.localScale.x;

    [Fact]
    public void AFullHuntCabinUnloadsMonstersOfItsRarityAndRefills()
    {
        Forest();
        OwnCastle();
        var cabin = PlaceCabin("HuntCabin");
        Game.Wait(0.5f);
        Assert.InRange(Bar(), 0, 0.05f);
        // Moves the cabin's start time back 30 s. The bar near 0.5 fits a fill time of 60 s, as
        // the coin cabin test also shows.
        cabin.t = DateTime.Now.AddSeconds(-30);
        Game.Wait(0.1f);
        Assert.InRange(Bar(), 0.49f, 0.55f);
        Assert.False(GameObject.Find("UnloadButton") != null && GameObject.Find("UnloadButton").activeInHierarchy);
        // Two minutes of spawns leaves it standing; after a tap elsewhere a tap on it selects it again.
        Game.Wait(120);
        cabin.t = DateTime.Now.AddSeconds(-61);
        // A tap 20 units to the right deselects the cabin, and a tap on it selects it again, so
        // its panel shows the full state.
        TapMap(cabin.transform.position + Vector3.right * 20);
        TapMap(cabin.transform.position);
        Game.Wait(0.1f);
        Assert.Contains(TextLang.get("full"), Game.Screen());
        Assert.True(GameObject.Find("UnloadButton").activeInHierarchy);
        Game.Send("MapMenu", "unload");
        // Unloading the full cabin adds 3 Goblins and restarts the fill.
        Assert.Equal(3, MonsterAttrs.get("Goblin").quantity);
        Game.Wait(0.1f);
        Assert.InRange(Bar(), 0, 0.05f);
    }

    [Fact]
    public void ACoinCabinPaysWhenComplete()
    {
        Forest();
        var cabin = PlaceCabin("CoinCabin");
        // At 59 s the fill is 59 / 60 ≈ 0.983 and incomplete; at 60 s it is complete at exactly 1.
        cabin.t = DateTime.Now.AddSeconds(-59);
        Assert.False(cabin.complete());
        Assert.InRange(cabin.getBarFill(), 0.97f, 0.99f);
        cabin.t = DateTime.Now.AddSeconds(-60);
        Assert.True(cabin.complete());
        Assert.Equal(1, cabin.getBarFill());
        float coins = Money.get();
        Game.Send("MapMenu", "unload");
        // Unloading pays a sum computed from the Wolf's value and leaves no Wolves.
        Assert.Equal(coins + Mathf.FloorToInt(MonsterAttrs.get("Wolf").value * 3 * 2f), Money.get());
        Assert.Equal(0, MonsterAttrs.get("Wolf").quantity);
    }

    [Fact]
    public void TheCabinsTimeSurvivesARestart()
    {
        Forest();
        // The short wait lets the cabin's new start time take effect before the restart.
        PlaceCabin("HuntCabin").t = DateTime.Now.AddSeconds(-30);
        Game.Wait(0.1f);
        Game.Restart();
        Game.Do(() => MenuManager.instance.goMapMenu("Forest"));
        Game.Wait(1);
        var cabin = Objects().getObjects().Select(o => o.GetComponent<HuntCabinObject>()).Single(h => h != null);
        // The upper bound leaves room for the seconds that pass during the restart.
        Assert.InRange(cabin.getBarFill(), 0.49f, 0.6f);
    }
}
