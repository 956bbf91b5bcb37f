using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 13-16: monsters menu, missions, roulette, free coins.</summary>
public class MissionsTests
{
    /// <summary>
    /// GameObject.Find only returns active objects, so a hidden object comes back null and counts
    /// as not shown.
    /// </summary>
    static bool Active(string name) => GameObject.Find(name)?.activeInHierarchy ?? false;

    [Fact]
    public void FreeGemsButtonAppearsAfterItsIntervalAndPaysOneGem()
    {
        Game.Start();
        Game.FinishTutorial();
        // Still hidden after 30 s and shown by 61 s, so the button's interval lies between those
        // two times.
        Game.Wait(30);
        Assert.False(Active("FreeCoinButton"));
        Game.Wait(31);
        Assert.True(Active("FreeCoinButton"));
        Game.Send("FreeCoinManager", "press");
        Game.Wait(2);
        Assert.False(Active("FreeCoinButton"));
        // The game starts with 2 gems, so one free gem makes 3.
        Assert.Equal(3, PremiumMoney.get());
        Assert.Equal("You earned", Game.Label("RewardText"));
        Assert.Equal("1", Game.Label("RewardValue"));
        Assert.True(Active("RewardGems"));
    }

    [Fact]
    public void RouletteSpinPaysTheSlotUnderThePointer()
    {
        Game.Start();
        Game.FinishTutorial();
        Game.Do(RouletteScreen.show);
        Game.Send("RouletteScreen", "buy");
        Game.Wait(1);
        Assert.False(Active("RouletteButtons"));
        Game.Wait(15);
        Assert.True(Active("RouletteButtons"));
        float angle = GameObject.Find("Wheel").transform.localEulerAngles.z;
        // The wheel has 360 / 22.5 = 16 slots, counted against the wheel's turn. For example, an
        // angle of 10 gives 350 / 22.5 = 15.6, which is slot 15. An angle of 350 gives 10 / 22.5,
        // which is slot 0.
        int slot = (int)(Mathf.Repeat(-angle, 360) / 22.5f);
        int prize = Game.Find<RouletteScreen>().rewards[slot];
        // 12000 starting coins, minus 500 for the spin, plus the prize.
        Assert.Equal(12000 - 500 + prize, Money.get());
        Assert.Equal(Money.getFormated(prize), Game.Label("RewardValue"));

        // The video spin: once, then wait two minutes.
        Game.Send("RewardScreen", "hide");
        Game.Send("RouletteScreen", "video");
        Game.Wait(1);
        Assert.False(Active("RouletteButtons"));
        Game.Wait(15);
        // This second video comes 16 s after the first, well inside the wait, so it must be
        // refused with the message.
        Game.Send("RouletteScreen", "video");
        Assert.Contains("Wait a little for the next video", Game.Screen());
    }
}

public class MissionsJobTests
{
    static bool Active(string name) => GameObject.Find(name)?.activeInHierarchy ?? false;
    static void Begin()
    {
        Game.Start();
        Game.FinishTutorial();
        // Every job test starts past the tutorial, with the Tower made available and passed to
        // Globals.castles.set.
        Game.Do(() => { CastleValues v = CastleAttrs.get("Tower"); v.avalible = true; Globals.castles.set(v.id); });
    }

    /// <summary>
    /// Adds n monsters of one size through MonsterAttrs.add, as if each had been caught.
    /// </summary>
    static void Catch(string name, int n, float size = 1) => Game.Do(() => { for (int i = 0; i < n; i++) MonsterAttrs.get(name).add(size); });

    [Fact]
    public void MonstersMenuShowsCatchesSellsAndDiscovers()
    {
        Begin();
        Catch("Goblin", 4, 1.25f);
        Game.Wait(1);
        Assert.True(Active("MonsterFoundView"));
        Assert.Equal("Goblin", Game.Label("MonsterFoundName"));
        // The notice counts all four catches of the found monster.
        Assert.Equal("4", Game.Label("NoticeCount"));
        Game.Send("MenuManager", "goDirect", "3,2,1");
        Game.Wait(1);
        // The value is read before the sale, because selling lowers the price.
        int value = MonsterAttrs.get("Goblin").value;
        Assert.Equal("4", Game.Label("MonsterItemGoblinCount"));
        // A 1.25 m catch shows with one decimal.
        Assert.Equal("Best size\n1.2m", Game.Label("MonsterItemGoblinSize"));
        Assert.Equal(Money.getFormated(value * 4), Game.Label("MonsterItemGoblinSellValueText"));
        // The wolf was never caught, so its name stays hidden.
        Assert.Equal("???", Game.Label("MonsterItemWolfName"));
        Game.Send("MonsterItemGoblin", "remove");
        Game.Wait(1);
        Assert.Equal(12000 + value * 4, Money.get());
        // With none left, the sell button and quantity are hidden.
        Assert.False(Active("MonsterItemGoblinSell"));
        Assert.False(Active("MonsterItemGoblinQuantity"));
    }

    [Fact]
    public void NpcMissionAcceptCompleteRefuseAndGiveUp()
    {
        Begin();
        Game.Do(() => MenuManager.instance.goMapMenu("Forest"));
        Game.Wait(2);
        Game.Send("NPC", "OnClick");
        Assert.Equal("Monsters in the yard", Game.Label("MissionName"));
        Assert.Equal("Goblins and frogs keep me awake. Bring me 3 goblins and 2 frogs.", Game.Label("MissionText"));
        // The task view lists one count per monster, in the mission's order.
        Assert.Equal(new[] { "3", "2" }, Game.Find<DialogNPC>().taskMonstersView.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
        Assert.Equal("250", Game.Label("MissionRewardValue"));
        Game.Send("Dialog", "accept");
        Assert.False(Active("MissionView"));
        Assert.True(NPCS.instance.npcs[0].accept);

        Catch("Goblin", 3);
        Catch("Frog", 2);
        // The wolf is not part of the mission, so completing it must leave the wolf in stock.
        Catch("Wolf", 1);
        Game.Send("NPC", "OnClick");
        Assert.Equal("Monsters in the yard (In progress)", Game.Label("MissionName"));
        Assert.True(Active("MissionComplete"));
        Game.Send("Dialog", "complete");
        Game.Wait(1);
        Assert.Equal(12000 + 250, Money.get());
        Assert.Equal("You earned", Game.Label("RewardText"));
        // Only the monsters the mission asked for are taken.
        Assert.Equal(0, MonsterAttrs.get("Goblin").quantity + MonsterAttrs.get("Frog").quantity);
        Assert.Equal(1, MonsterAttrs.get("Wolf").quantity);

        Game.Send("RewardScreen", "hide");
        Game.Send("NPC", "OnClick");
        Assert.Equal("A huge wolf took my sheep. Catch a wolf bigger than 1.5m.", Game.Label("MissionText"));
        Assert.True(Active("MissionAccept"));
        Assert.Equal("5", Game.Label("MissionRewardValue"));
        Game.Send("Dialog", "refuse");
        // Refusing clears the acceptance but keeps the same mission on offer.
        Assert.False(NPCS.instance.npcs[0].accept);
        Game.Send("NPC", "OnClick");
        Game.Send("Dialog", "accept");
        Game.Send("NPC", "OnClick");
        Assert.True(Active("MissionGiveUp"));
        Game.Send("Dialog", "giveUp");
        Assert.False(NPCS.instance.npcs[0].accept);
        // Giving up clears the acceptance without moving past mission 1.
        Assert.Equal(1, NPCS.instance.npcs[0].actualMission);
    }

    [Fact]
    public void MissionRulesValidScalingSeedsAndRandomMissions()
    {
        Begin();
        NPCS npcs = NPCS.instance;
        MissionAttrs[] fixedOnes = npcs.npcs[0].missions;
        Catch("Wolf", 1, 1.4f);
        // A 1.4 m wolf alone satisfies none of the missions checked here.
        Assert.False(npcs.getMission(0).valid());
        Assert.Equal(250, fixedOnes[0].reward.value);
        Assert.Equal(5, fixedOnes[1].reward.value);
        Catch("Wolf", 1, 1.6f);
        // 1.6 m is over the 1.5 m the wolf mission needs.
        Assert.True(fixedOnes[1].valid());
        Assert.False(fixedOnes[2].valid());
        // The Old Troll, won with the Bow and the power-ups, completes mission 3; mission 4 follows.
        Game.Do(() => { npcs.npcs[0].actualMission = 2; npcs.npcs[0].accept = true; Globals.weapons.weapons[2].available = true; Globals.weapons.actual = 2; MenuManager.instance.goMapMenu("Forest"); });
        Game.Wait(2);
        Game.Do(() => MonsterCatchManager.startHunt("Troll"));
        Game.Wait(1.2f);
        // Each power-up gets one charge so that using it succeeds.
        foreach (var p in new[] { "Boost", "Slow", "Exhaust" }) { ItemsAttrs.get(p).count = 1; Game.Send("Powerup" + p, "use"); }
        HuntingTests.Fight(true);
        Assert.True(fixedOnes[2].valid());
        Game.Send("NPC", "OnClick");
        Game.Send("Dialog", "complete");
        Game.Send("RewardScreen", "hide");
        Game.Send("NPC", "OnClick");
        Assert.Equal("Bats in the tower", Game.Label("MissionName"));
        fixedOnes[3].missionWeapon = 2;
        Catch("Bat", 3);
        // With weapon 2 required, the three bats added outside a hunt do not satisfy the mission.
        // Setting -1 lifts that requirement.
        Assert.False(fixedOnes[3].valid());
        fixedOnes[3].missionWeapon = -1;
        Assert.True(fixedOnes[3].valid());

        // Past the fixed missions: one seed, one mission; completing or refusing draws another.
        Game.Do(() => { npcs.npcs[0].actualMission = 4; npcs.npcs[0].rngSeed = 42; npcs.npcs[0].hasRngMission = false; });
        MissionAttrs a = npcs.getMission(0);
        string Names(MissionAttrs m) => string.Join(",", m.monsters.Select(x => x.name + x.quantity)) + "=" + m.reward.value;
        // The same seed must give the same monsters and reward.
        Assert.Equal(Names(a), Names(MissionAttrs.generate(42, 600, 1)));
        // The reward is the start value of the asked monsters, summed and passed through
        // Money.normalize.
        Assert.Equal(Money.normalize(a.monsters.Sum(x => x.quantity * MonsterAttrs.getStartValue(x.name))), a.reward.value);
        Game.Do(() => { foreach (var x in a.monsters) MonsterAttrs.get(x.name).quantity = x.quantity; });
        Game.Do(() => npcs.process(0));
        // Random missions do not advance actualMission. Instead, a new mission is drawn in place.
        Assert.Equal(4, npcs.npcs[0].actualMission);
        Assert.NotSame(a, npcs.getMission(0));
        // Completing the mission takes exactly the quantities it asked for.
        Assert.All(a.monsters, x => Assert.Equal(0, MonsterAttrs.get(x.name).quantity));
        int seed = npcs.npcs[0].rngSeed;
        Game.Do(() => MenuManager.instance.goMapMenu("Forest"));
        Game.Wait(2);
        Game.Send("NPC", "OnClick");
        Assert.Equal("A job for a hunter", Game.Label("MissionName"));
        Game.Send("Dialog", "refuse");
        // Refusing a random mission moves to a new seed.
        Assert.NotEqual(seed, npcs.npcs[0].rngSeed);
    }

    [Fact]
    public void SellingDropsThePriceNoLowerThanHalfAndRaisesAKnownPeer()
    {
        Begin();
        Catch("Frog", 1);
        Catch("Goblin", 8);
        Game.Wait(1);
        Game.Send("MenuManager", "goDirect", "3,2,1");
        Game.Wait(1);
        Game.Send("MonsterItemGoblin", "remove");
        Game.Wait(1);
        // Selling eight goblins lowers their price to 15.
        Assert.Equal(15, MonsterAttrs.get("Goblin").value);
        // The caught frog's price rises above 30, up to at most 60.
        Assert.InRange(MonsterAttrs.get("Frog").value, 31, 60);
        Assert.Equal(Money.getFormated(MonsterAttrs.get("Frog").value), Game.Label("MonsterItemFrogSellValueText"));
        Game.Wait(60);
        // After a minute, every price stays between about half and twice its rarity value plus
        // start value.
        Assert.All(MonsterAttrs.attrs.monstersAttrs, m => Assert.InRange(m.value / (float)(MonsterAttrs.getRarity(m.rarity).value + m.startValue), 0.49f, 2f));
        // At least one untouched monster's price has drifted away from its base.
        Assert.Contains(MonsterAttrs.attrs.monstersAttrs, m => m.name != "Goblin" && m.name != "Frog" && m.value != MonsterAttrs.getRarity(m.rarity).value + m.startValue);
    }
}
