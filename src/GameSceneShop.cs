/*
 * Configures the shop when the Game scene is built: money and XP conversion values, rank rules on
 * two item assets, castle and room pages filled by an ItemGenerator, weapon entries in the
 * monsters menu, the gems page, the castle and rank views and the world map's buttons. shopCastle
 * and shopItem build a template, and shopList hands it with a list of names to a generator on the
 * page's scroll content. shopPage maps an index to shopSwap.menus, with 0 for castles, 1 plus the
 * item type for rooms and 6 for gems. shopLock adds the rank lock to templates, weapons and map
 * buttons alike.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop: castles, items, weapons and gems pages; the castle view, the rank (class) view and the
/// world map's map buttons. Entries made from a template are reached by their name (the castle's or
/// item's), as a tap on the entry.
/// </summary>
public static partial class GameScene {
	static partial void shop () {
		// A gem is worth 1000 coins; XP is 10 a gem's worth.
		canvas.GetComponentInChildren<Money> (true).moneyPerCoin = 1000;
		canvas.GetComponentInChildren<Stars> (true).starCoins = 1;
		// Rank rules of the items: the statue is limited to the rank's number, the stove needs rank 2.
		ItemValues statue = Resources.Load<ItemValues> ("Objects/Objects/GoldenStatue");
		// rankLimit gets twenty entries, each equal to its index, so rankLimit[5] is 5. Both
		// loaded assets here are changed in place and must exist, since a null result throws.
		statue.rankLimit = new int[20];
		for (int i = 0; i < statue.rankLimit.Length; i++) {
			statue.rankLimit [i] = i;
		}
		Resources.Load<ItemValues> ("Objects/Objects/Stove").minRank = 2;

		// The shop menu's hint.
		menus.shopMenu.AddComponent<ShopMenuManager> ();

		// Castles page.
		List<string> castles = new List<string> ();
		// Castle names keep castleAttrs order.
		foreach (CastleValues c in castleAttrs.castlesAttrs) {
			castles.Add (c.name);
		}
		shopList (0, shopCastle (), castles.ToArray (), "castles");

		// A page for each room: every item prefab of that type but the empty tile.
		foreach (ItemType type in System.Enum.GetValues (typeof (ItemType))) {
			List<string> items = new List<string> ();
			// All of Objects/Objects is loaded again for each type; an asset is kept only if it is
			// a GameObject with ItemValues, is not EmptyTile and has this type.
			foreach (Object o in Resources.LoadAll ("Objects/Objects")) {
				if (o is GameObject && ((GameObject)o).GetComponent<ItemValues> () != null && o.name != "EmptyTile" && ((GameObject)o).GetComponent<ItemValues> ().type == type) {
					items.Add (o.name);
				}
			}
			// The page index is 1 plus the enum's integer value, so a type of value 2 fills
			// shopSwap.menus[3]; each page gets a fresh template from shopItem().
			shopList (1 + (int)type, shopItem (), items.ToArray (), "items");
		}

		// Weapons, in the monsters menu.
		GameObject weaponsPage = menus.monsterSwap.menus [1].GetComponent<ScrollRect> ().content.gameObject;
		// The loop index is the weapon number: it sets w.weapon and ends the element names, as in
		// WeaponItem0 and WeaponPrice0, except the image, which is named Image in every entry.
		for (int i = 0; i < globals._weapons.weapons.Length; i++) {
			WeaponItem w = ui<WeaponItem> (weaponsPage, "WeaponItem" + i);
			w.weapon = i;
			w.weaponView = ui<WeaponView> (w.gameObject, "WeaponView" + i);
			w.weaponView.image = ui<Image> (w.weaponView.gameObject, "Image");
			w.weaponView.nameText = text (w.weaponView.gameObject, "WeaponName" + i, "");
			w.weaponView.dayText = text (w.weaponView.gameObject, "WeaponDay" + i, "");
			w.weaponView.nightText = text (w.weaponView.gameObject, "WeaponNight" + i, "");
			w.moneyView = shopPrice (w.gameObject, "WeaponPrice" + i);
			w.availableView = langText (w.gameObject, "WeaponOwned" + i, "owned").gameObject;
			w.buyButton = button (w.gameObject, "WeaponBuy" + i, "buy", w.gameObject, "buy");
			shopLock (w.gameObject);
		}

		// Gems page: store packs, gems for coins, restore purchases.
		GameObject gemsPage = shopPage (6);
		// Each pack is named from its amount, as in Gems25; type 1 marks gems and 0 coins, which
		// shopPack turns into the gems or coins name key.
		int[] gemPacks = { 25, 100, 500, 999 };
		foreach (int n in gemPacks) {
			shopPack (gemsPage, "Gems" + n, n, 1);
		}
		shopPack (gemsPage, "Coins20000", 20000, 0);
		shopPack (gemsPage, "Coins300000", 300000, 0);
		TradeItem trade = ui<TradeItem> (gemsPage, "Trade");
		trade.value = 10;
		trade.coinsText = text (trade.gameObject, "TradeGems", "");
		trade.moneyText = text (trade.gameObject, "TradeCoins", "");
		button (trade.gameObject, "TradeButton", "trade", trade.gameObject, "trade");
		RestorePurchases restore = ui<RestorePurchases> (gemsPage, "RestorePurchases");
		restore.button = button (restore.gameObject, "RestoreButton", "restore_purchases", restore.gameObject, "Press");

		// The castle view, opened with a castle's name.
		CastleViewManager view = ui<CastleViewManager> (canvas, "CastleViewManager");
		view.screen = overlay (view.gameObject, "CastleViewScreen");
		view.image = ui<Image> (view.screen, "CastleViewImage");
		view.nameText = text (view.screen, "CastleViewName", "");
		view.descriptionText = text (view.screen, "CastleViewDesc", "");
		view.floorsText = text (view.screen, "CastleViewFloors", "");
		view.capacityText = text (view.screen, "CastleViewCapacity", "");
		// The castle view has two prices, CastleViewPrice and CastleViewGemsPrice, matched by the
		// buyWithMoney and buyWithCoins buttons.
		view.moneyView = shopPrice (view.screen, "CastleViewPrice");
		view.coinsView = shopPrice (view.screen, "CastleViewGemsPrice");
		view.starsView = shopXp (view.screen, "CastleViewXp");
		view.buyView = ui<RectTransform> (view.screen, "CastleViewBuy").gameObject;
		view.buyMoneyView = button (view.buyView, "CastleViewBuyCoins", "buy", view.gameObject, "buyWithMoney");
		view.buyCoinsView = button (view.buyView, "CastleViewBuyGems", "buy", view.gameObject, "buyWithCoins");
		view.availView = langText (view.screen, "CastleViewOwned", "owned").gameObject;

		// The rank view, opened from the rank in the heads-up.
		ClassViewManager cls = ui<ClassViewManager> (canvas, "ClassViewManager");
		cls.screen = overlay (cls.gameObject, "ClassViewScreen");
		cls.minText = text (cls.screen, "ClassMin", "");
		cls.maxText = text (cls.screen, "ClassMax", "");
		GameObject bar = ui<RectTransform> (cls.screen, "ClassBar").gameObject;
		// The bar gets a fixed 300 by 20 size; the fill, with a LayoutElement and its own text, is
		// its child, and emptyText sits on the bar beside it.
		bar.GetComponent<RectTransform> ().sizeDelta = new Vector2 (300, 20);
		cls.fillBar = ui<RectTransform> (bar, "ClassFill");
		cls.fillBar.gameObject.AddComponent<LayoutElement> ();
		cls.fillText = text (cls.fillBar.gameObject, "ClassFillText", "");
		cls.emptyText = text (bar, "ClassEmptyText", "");
		cls.xpView = langText (cls.screen, "ClassXp", "xp_hint").gameObject;
		cls.maxRankView = langText (cls.screen, "ClassMaxRank", "max_rank").gameObject;
		cls.barView = ui<BarView> (cls.screen, "ClassBarView");
		cls.barView.mask = ui<RectMask2D> (cls.barView.gameObject, "Mask");
		cls.barView.fill = ui<Image> (cls.barView.mask.gameObject, "Fill");
		// GetComponentInChildren with true also finds an inactive Stars object, so the rank button
		// is placed inside it even while it is hidden.
		GameObject stars = canvas.GetComponentInChildren<Stars> (true).gameObject;
		button (stars, "ClassButton", "rank", cls.gameObject, "show");

		// World map: a button per map, locked below its rank, and its unlock button.
		foreach (MapValues m in globals._maps.mapsAttrs) {
			// For a map named Forest this makes MapForest with a GoForest button labelled by the
			// key Forest, plus UnlockForest with UnlockForestPrice showing Money.getFormated of
			// its price; the unlock button sits on the world menu itself, not inside the lock, and
			// passes the map name to buy on the maps object.
			MapLock mapLock = ui<MapLock> (menus.worldMenu, "Map" + m.name);
			mapLock.mapName = m.name;
			button (mapLock.gameObject, "Go" + m.name, m.name, mapLock.gameObject, "go");
			shopLock (mapLock.gameObject);
			GameObject unlock = button (menus.worldMenu, "Unlock" + m.name, "unlock", globals._maps.gameObject, "buy", m.name);
			text (unlock, "Unlock" + m.name + "Price", Money.getFormated (m.price));
		}
	}

	/// <summary>
	/// An ItemGenerator on a shop page making one entry a name from the template.
	/// </summary>
	static void shopList (int index, BaseItem template, string[] names, string section) {
		// group is the generator's own transform, so entries are made under the page content that
		// shopPage returned.
		ItemGenerator gen = shopPage (index).AddComponent<ItemGenerator> ();
		gen.itemBase = template;
		gen.group = gen.transform;
		gen.names = names;
		gen.section = section;
	}

	/// <summary>
	/// Throws if the index is past the end of menus or the menu has no ScrollRect.
	/// </summary>
	static GameObject shopPage (int index) {
		return menus.shopSwap.menus [index].GetComponent<ScrollRect> ().content.gameObject;
	}

	static BaseItem shopCastle () {
		// Template children use fixed names such as Name, Image and Price; the buy area is a plain
		// RectTransform, and no button is made here.
		GameObject o = prefab ("CastleItem");
		o.AddComponent<RectTransform> ();
		CastleItem c = o.AddComponent<CastleItem> ();
		c.nameText = text (o, "Name", "");
		c.image = ui<Image> (o, "Image");
		c.moneyView = shopPrice (o, "Price");
		c.starsView = shopXp (o, "Xp");
		c.buyView = ui<RectTransform> (o, "Buy").gameObject;
		c.avalibleView = langText (o, "Owned", "owned").gameObject;
		c.floorsText = text (o, "Floors", "");
		c.limitText = text (o, "Limit", "");
		shopLock (o);
		return c;
	}

	static BaseItem shopItem () {
		GameObject o = prefab ("Item");
		o.AddComponent<RectTransform> ();
		// Like shopCastle, but with a description and a quantity view that holds its count text;
		// buyButton is also a plain RectTransform object.
		Item i = o.AddComponent<Item> ();
		i.nameText = text (o, "Name", "");
		i.descText = text (o, "Desc", "");
		i.image = ui<Image> (o, "Image");
		i.quantityView = ui<RectTransform> (o, "Quantity").gameObject;
		i.quantityText = text (i.quantityView, "Count", "");
		i.moneyView = shopPrice (o, "Price");
		i.starsView = shopXp (o, "Xp");
		i.buyButton = ui<RectTransform> (o, "Buy").gameObject;
		shopLock (o);
		return i;
	}

	static void shopPack (GameObject parent, string name, int coins, int type) {
		MoneyItem m = ui<MoneyItem> (parent, name);
		m.coins = coins;
		m.type = type;
		// name is a new TextLang whose key follows type: gems for 1, coins for any other value;
		// the sprite is the blank one.
		m.name = new TextLang ();
		m.name.keyName = type == 1 ? "gems" : "coins";
		m.sprite = blank;
		m.nameText = text (m.gameObject, name + "Name", "");
		m.image = ui<Image> (m.gameObject, name + "Image");
		m.valueText = text (m.gameObject, name + "Price", "");
		m.quantityText = text (m.gameObject, name + "Amount", "");
		button (m.gameObject, name + "Buy", "buy", m.gameObject, "buy");
	}

	static MoneyView shopPrice (GameObject parent, string name) {
		MoneyView v = ui<MoneyView> (parent, name);
		// The icon children are plainly named Coin and Gem, unlike missionPrice's prefixed names;
		// only the text carries the prefix.
		v.normalImage = ui<Image> (v.gameObject, "Coin");
		v.specialImage = ui<Image> (v.gameObject, "Gem");
		v.text = text (v.gameObject, name + "Text", "");
		return v;
	}

	static StarsView shopXp (GameObject parent, string name) {
		StarsView v = ui<StarsView> (parent, name);
		// Holds only a number text, named with the prefix plus Text.
		v.numberText = text (v.gameObject, name + "Text", "");
		return v;
	}

	/// <summary>
	/// The lock shown over an entry below its rank, greying it.
	/// </summary>
	static void shopLock (GameObject o) {
		// The lock view is a child named Locked holding a LockedRank text, and each call adds a
		// BlackWhiteGroup with its own Sprites/Default material.
		LockedView l = o.AddComponent<LockedView> ();
		l.view = ui<Image> (o, "Locked").gameObject;
		l.rankText = text (l.view, "LockedRank", "");
		o.AddComponent<BlackWhiteGroup> ().mat = new Material (Shader.Find ("Sprites/Default"));
	}
}
