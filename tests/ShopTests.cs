/*
 * Drives the shop, both currencies, the in-app packs and the rank system through the running game,
 * acting only through UI messages, button clicks and the static money and XP calls. Each test
 * begins with the helper Start, which clears the purchase flag, boots the game and skips the
 * tutorial. The assertions show this leaves 12,000 coins, 2 gems and rank 1. Helpers open a shop
 * page by menu path, press page buttons, tap entries found by name and read labels. Most steps
 * wait after a message so menus and count-up animations settle before the next check.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Jobs 4-7: currencies, shop, in-app packs, XP and ranks.</summary>
public class ShopTests
{
    static void Start()
    {
        // Reset first: PaidPackIsAdded flips this static flag, and a leftover true would let later
        // purchases succeed.
        StandardPurchasingModule.paid = false;
        Game.Start();
        Game.FinishTutorial();
    }

    static void OpenShop(int page)
    {
        // The menu path is a list of comma-separated numbers whose second number is the shop page,
        // e.g. 2,6,1 for the gems page used below.
        Game.Send("MenuManager", "goDirect", "2," + page + ",1");
        Game.Wait(1);
    }

    static AudioSource Sound(string name)
    {
        // Reads the named field of the scene's Sounds component by reflection. It then gives that
        // source a one-second clip (44,100 samples at 44,100 Hz), so isPlaying can become true
        // when the game plays it.
        AudioSource s = (AudioSource)typeof(Sounds).GetField(name).GetValue(Game.Find<Sounds>());
        s.clip = AudioClip.Create(name, 44100, 1, 44100, false);
        return s;
    }

    /// <summary>A tap on a shop entry, named by its castle or item (BaseItem.name).</summary>
    static void Tap(string entry, string method) =>
        Game.Do(() => Entry(entry).SendMessage(method));

    /// <summary>
    /// First throws when no loaded entry has that name, so a missing item fails the test here.
    /// </summary>
    static BaseItem Entry(string name) => Object.FindObjectsOfType<BaseItem>().First(b => b.name == name);

    static string Msg() => Game.Label("MsgText");

    static void Page(int i)
    {
        // Invokes the page button's onClick, as a player switching pages inside the open shop
        // would.
        Game.Do(() => GameObject.Find("ShopSwapButton" + i).GetComponent<UnityEngine.UI.Button>().onClick.Invoke());
        Game.Wait(0.2f);
    }

    [Fact]
    public void CoinsCountUpWithSeparatorsAndGemsTradeForCoins()
    {
        Start();
        Game.Do(() => Money.add(50000));
        // Right after the add, the label has not yet reached 12,000 + 50,000 = 62,000. It counts
        // up over a few seconds.
        Assert.NotEqual("62,000", Game.Label("MoneyText"));
        Game.Wait(6);
        Assert.Equal("62,000", Game.Label("MoneyText"));

        OpenShop(6);
        AudioSource failed = Sound("BuySellFailed");
        // With 2 gems the trade is refused: the fail sound plays and neither balance moves.
        Game.Send("Trade", "trade");
        Assert.True(failed.isPlaying);
        Assert.Equal(62000, Money.get());
        Assert.Equal(2, PremiumMoney.get());

        Game.Do(() => PremiumMoney.add(20));
        // With 22 gems one trade spends 10 gems and adds 10,000 coins, giving 72,000 coins and 12
        // gems.
        Game.Send("Trade", "trade");
        Game.Wait(6);
        Assert.Equal("72,000", Game.Label("MoneyText"));
        Assert.Equal("12", Game.Label("PremiumMoneyText"));
        // getFormated puts a comma between each group of three digits.
        Assert.Equal("1,234,567", Money.getFormated(1234567));
    }

    [Fact]
    public void PacksShowPricesAndUnpaidPurchaseFails()
    {
        Start();
        // The store controller is private, so reflection reaches it to set the localized price
        // that the pack's label must show.
        object store = typeof(ShopController).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ShopController.instance);
        ((IStoreController)store).products.WithID("100_gems").metadata.localizedPriceString = "$1.99";
        OpenShop(6);
        Assert.Equal("$1.99", Game.Label("Gems100Price"));
        Assert.Equal("300,000", Game.Label("Coins300000Amount"));

        // Without the paid flag the gem pack fails with a message and the balance stays at 2 gems.
        Game.Send("Gems100", "buy");
        Game.Wait(0.2f);
        Assert.StartsWith("Purchase failed", Msg());
        Assert.Equal(2, PremiumMoney.get());
        // Buying the coins pack with only 2 gems leaves money at 12,000.
        Game.Send("Coins20000", "buy");
        Game.Wait(0.2f);
        Assert.Equal(12000, Money.get());

        Game.Send("RestorePurchases", "Press");
        Assert.Equal("Purchases can't be restored here", Msg());
    }

    [Fact]
    public void PaidPackIsAdded()
    {
        Start();
        OpenShop(6);
        // The flag is set after the page is open and reset in finally, so a failing send cannot
        // leave purchases paid for other tests.
        StandardPurchasingModule.paid = true;
        try
        {
            Game.Send("Gems100", "buy");
            Game.Wait(0.5f);
        }
        finally { StandardPurchasingModule.paid = false; }
        // 100 gems on top of the starting 2.
        Assert.Equal(102, PremiumMoney.get());
        Assert.Contains("You earned", Game.Screen());
    }

    [Fact]
    public void XpRaisesRankWithMessageAndClassViewShowsIt()
    {
        Start();
        // Rank 1 needs 70 XP.
        Game.Do(() => Stars.instance.addStars(80, "test"));
        // 80 XP passes rank 1's 70, leaving 10 of rank 2's 90. The class view splits that into 10
        // filled and 90 − 10 = 80 empty.
        Game.Wait(0.2f);
        Assert.Equal("Rank up!", Msg());
        Assert.Equal("2", Game.Label("RankText"));
        Assert.Equal("10/90", Game.Label("StarsText"));
        Game.Send("ClassViewManager", "show");
        Assert.Equal("10", Game.Label("ClassFillText"));
        Assert.Equal("80", Game.Label("ClassEmptyText"));
        Assert.Equal("90", Game.Label("ClassMax"));
        // The bar's mask is scaled on x by the filled fraction 10/90.
        Assert.Equal(10 / 90f, GameObject.Find("ClassBarView").GetComponent<BarView>().mask.transform.localScale.x, 3);
    }

    [Fact]
    public void MoneyBoundsDropOrReset()
    {
        Start();
        Game.Do(() =>
        {
            // Changes that would leave the bounds are dropped whole: 2 + 998 gems and 12,000 −
            // 12,001 coins both leave the balance as it was.
            PremiumMoney.add(998);
            Money.remove(12001, null, "test");
        });
        Assert.Equal(2, PremiumMoney.get());
        Assert.Equal(12000, Money.get());
        Money m = Game.Find<Money>();
        // Writing the field out of range is expected to reset it to 0, whether above max or below
        // 0.
        m.money = m.max + 1;
        Assert.Equal(0, m.money);
        PremiumMoney p = Game.Find<PremiumMoney>();
        p.money = -1;
        Assert.Equal(0, p.money);
        // Expected rounding cases: 0 stays 0, 250 stays 250, and 251 goes up to 500.
        Assert.Equal(0, Money.normalize(0));
        Assert.Equal(500, Money.normalize(251));
        Assert.Equal(250, Money.normalize(250));
    }

    [Fact]
    public void StarsCarryOverAcrossRanksAndStopAtTheLast()
    {
        Start();
        Stars s = Stars.instance;
        // Rank 1 needs 70, rank 2 needs 90: 170 XP reaches rank 3 with 10 left.
        Game.Do(() => s.addStars(170, "test"));
        Assert.Equal(3, s.rank);
        Assert.Equal(10, s.stars);
        // A huge grant stops at the last rank, with stars held at that rank's maximum, and further
        // XP adds nothing.
        Game.Do(() => s.addStars(100000, "test"));
        Assert.Equal(s.ranks.Length - 1, s.rank);
        Assert.Equal(s.getRank().maxStars, s.stars);
        Game.Do(() => s.addStars(5, "test"));
        Assert.Equal(s.getRank().maxStars, s.stars);
    }

    [Fact]
    public void BuyCastlesItemsWeaponsAndMaps()
    {
        Start();
        OpenShop(1);
        Tap("Bed", "add");
        Assert.Equal(1, ItemsAttrs.get("Bed").count);
        // The bed costs 300: 12,000 − 300 = 11,700.
        Assert.Equal(11700, Money.get());
        // Two page switches in one visit: each page shows alone.
        Page(3);
        // Each switch must hide the previous page's entries. The item descriptions identify which
        // page is shown.
        Assert.Contains("A stove to cook on.", Game.Screen());
        Assert.DoesNotContain("A bed for a good night.", Game.Screen());
        Page(6);
        Assert.Contains("Watch a video for gems", Game.Screen());
        Assert.DoesNotContain("A stove to cook on.", Game.Screen());
        // There are 22 gems before the statue. One statue costs 3, leaving 19, and the second tap
        // is refused at rank 1.
        Game.Do(() => PremiumMoney.add(20));
        OpenShop(5);
        // The statue's limit is the rank's number; it gives 30 XP.
        Tap("GoldenStatue", "add");
        Tap("GoldenStatue", "add");
        Assert.Equal("You reached the limit for this item at your rank", Msg());
        Assert.Equal(1, ItemsAttrs.get("GoldenStatue").count);
        Assert.Equal(19, PremiumMoney.get());

        OpenShop(0);
        Assert.Contains("3 Floors", Game.Screen());
        // The tower costs 5,000 (11,700 to 6,700) and becomes the active castle, index 0.
        Tap("Tower", "buy");
        Assert.Equal(6700, Money.get());
        Assert.True(CastleAttrs.get("Tower").avalible);
        Assert.Equal(0, Globals.castles.actualCastle[0]);
        Game.Wait(0.2f);
        // The XP from the statue and the tower is expected to total 80: rank 2, with 10 of 90.
        Assert.Equal("2", Game.Label("RankText"));
        Assert.Equal("10/90", Game.Label("StarsText"));

        Game.Send("CastleViewManager", "show", "Keep");
        // 6,700 coins do not cover the keep, so it stays unavailable.
        Game.Send("CastleViewManager", "buyWithMoney");
        Assert.Equal("Not enough coins", Msg());
        Assert.False(CastleAttrs.get("Keep").avalible);
        Game.Send("CastleViewManager", "show", "Palace");
        // The view names the castle and shows only the buy button of its currency (gems).
        Assert.Equal("Palace", Game.Label("CastleViewName"));
        Assert.Null(GameObject.Find("CastleViewBuyCoins"));
        // The gem-priced palace is refused with 19 gems, and the gems are kept.
        Game.Send("CastleViewManager", "buyWithCoins");
        Assert.Equal("Not enough gems", Msg());
        Assert.Equal(19, PremiumMoney.get());
        // 2,300 more makes 9,000, the keep's exact price, leaving 0. Buying it makes it castle
        // index 1 and brings the player to rank 3.
        Game.Do(() => Money.add(2300));
        Game.Send("CastleViewManager", "show", "Keep");
        Game.Send("CastleViewManager", "buyWithMoney");
        Assert.True(CastleAttrs.get("Keep").avalible);
        Assert.Equal(1, Globals.castles.actualCastle[0]);
        Assert.Equal(3, Stars.instance.rank);
        Assert.Equal(0, Money.get());

        Game.Send("MenuManager", "goDirect", "3,1,1");
        Game.Wait(1);
        Game.Do(() => PremiumMoney.add(1));
        // The weapon costs all 20 gems (19 + 1) and becomes the equipped weapon.
        Game.Send("WeaponItem2", "buy");
        Assert.True(Globals.weapons.weapons[2].available);
        Assert.Equal(2, Globals.weapons.actual);
        Assert.Equal(0, PremiumMoney.get());

        Game.Send("MenuManager", "goWorldMenu");
        Game.Wait(1);
        Game.Do(() => Money.add(1000));
        // The lake map costs 1,000 coins, the whole balance.
        Game.Send("Maps", "buy", "Lake");
        Assert.False(Globals.maps.isLocked("Lake"));
        Assert.Equal(0, Money.get());
        Game.Send("MapLake", "go");
        Game.Wait(1);
        Assert.True(GameObject.Find("MapMenu").activeInHierarchy);
    }

    [Fact]
    public void RankLocksOpenAtTheirRank()
    {
        Start();
        OpenShop(3);
        // The entry object is kept so the same object can be checked again after the rank changes.
        GameObject stove = Entry("Stove").gameObject;
        // A locked entry has a child named Locked.
        Assert.True(stove.transform.GetComponentsInChildren<Transform>().Any(t => t.name == "Locked"));
        Tap("Stove", "add");
        Assert.Equal("You need a higher rank", Msg());
        Assert.Equal(0, ItemsAttrs.get("Stove").count);
        Game.Send("MenuManager", "goWorldMenu");
        Game.Wait(1);
        // Going to the lake map is refused at rank 1 with the same message.
        Game.Send("MapLake", "go");
        Assert.Equal("You need a higher rank", Msg());
        Game.Send("Maps", "buy", "Lake");
        // After the lake is bought, a pointer click on GoLake, rather than its onClick, is
        // expected to lead to the map menu.
        Game.Do(() => GameObject.Find("GoLake").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current)));
        Game.Wait(1);
        Assert.True(GameObject.Find("MapMenu").activeInHierarchy);

        // 70 XP reaches rank 2. Reopening the page must remove the lock from the same entry
        // object.
        Game.Do(() => Stars.instance.addStars(70, "test"));
        OpenShop(3);
        Assert.False(stove.transform.GetComponentsInChildren<Transform>().Any(t => t.name == "Locked"));
        Tap("Stove", "add");
        Assert.Equal(1, ItemsAttrs.get("Stove").count);
    }

    [Fact]
    public void ShopEntriesSortByPriceGemsLast()
    {
        Start();
        OpenShop(5);
        // The children's hierarchy order is the order shown. The expected list runs by price, with
        // gem-priced items such as GoldenStatue at the end.
        var names = Entry("Plant").transform.parent.GetComponentsInChildren<Item>().Select(i => i.name).ToArray();
        Assert.Equal(new[] { "Boost", "Slow", "Exhaust", "Plant", "UncommonBait", "HuntCabin", "RareBait", "EpicBait", "CoinCabin", "RedDragon", "GoldenStatue", "BlueDragon" }, names);
        OpenShop(0);
        names = Entry("Tower").transform.parent.GetComponentsInChildren<CastleItem>().Select(i => i.name).ToArray();
        Assert.Equal(new[] { "Tower", "Keep", "Palace", "Manor", "Fort", "Bastion", "Fortress", "Citadel" }, names);
        // The castle choice sorts by the bare value, the castle editor's items put gems last.
        Assert.True(Order<CastleSelectItem>("Palace") < Order<CastleSelectItem>("Tower"));
        Assert.True(Order<CastleSelectItem>("Tower") < Order<CastleSelectItem>("Keep"));
        Assert.True(Order<DragDropObject>("RedDragon") < Order<DragDropObject>("GoldenStatue"));
    }

    static int Order<T>(string name) where T : BaseItem
    {
        // The object is created inactive, so Unity delays the new component's Awake. Only the name
        // is set before getOrder.
        GameObject o = new GameObject(name);
        o.SetActive(false);
        T item = o.AddComponent<T>();
        item.name = name;
        return item.getOrder();
    }

    [Fact]
    public void ItemCountBoundsWithoutRankLimit()
    {
        Start();
        ItemAttrs plant = ItemsAttrs.get("Plant");
        // With no rank limit the count may go up to 99. 100 and negative counts are refused.
        Assert.True(plant.canAdd(99));
        Assert.False(plant.canAdd(100));
        Assert.False(plant.canAdd(-1));
    }
}
