using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Missions and the screens around them: the reward screen, the roulette, the free gems offer, the
/// NPC with its missions and the mission dialog, the monsters menu, the discovery screen, the catch
/// notices and the monster prices.
/// </summary>
public static partial class GameScene {
	static partial void missions () {
		// Reward screen: a title and what was paid.
		RewardScreen rewardScreen = ui<RewardScreen> (canvas, "RewardScreen");
		rewardScreen.screen = overlay (rewardScreen.gameObject, "RewardView");
		rewardScreen.text = text (rewardScreen.screen, "RewardText", "");
		rewardScreen.background = rewardScreen.screen.GetComponent<Image> ();
		rewardScreen.reward = reward (rewardScreen.screen, "Reward");
		button (rewardScreen.screen, "RewardOk", "ok", rewardScreen.gameObject, "hide");

		// Roulette: sixteen slots of coins, a spin for coins or for a video.
		RouletteScreen roulette = ui<RouletteScreen> (canvas, "RouletteScreen");
		roulette.screen = overlay (roulette.gameObject, "RouletteView");
		text (roulette.screen, "RouletteTitle", TextLang.get ("roulette"));
		roulette.roulette = ui<Image> (roulette.screen, "Wheel");
		roulette.roulette.sprite = blank;
		roulette.buttons = ui<RectTransform> (roulette.screen, "RouletteButtons").gameObject;
		roulette.moneyView = moneyView (button (roulette.buttons, "RouletteBuy", "spin", roulette.gameObject, "buy"), "RoulettePrice");
		button (roulette.buttons, "RouletteVideo", "watch_video", roulette.gameObject, "video");
		button (roulette.buttons, "RouletteClose", "back", roulette.gameObject, "hide");
		roulette.value = 500;
		roulette.accel = 30;
		roulette.minSpeed = 10;
		roulette.maxSpeed = 20;
		roulette.friction = 10;
		roulette.rewards = new int[] { 100, 500, 200, 1000, 100, 250, 200, 2000, 100, 500, 200, 1000, 100, 250, 200, 5000 };

		// Free gems for a video, in the shop's gems page.
		GameObject gemsPage = menus.shopSwap.menus [3].GetComponent<ScrollRect> ().content.gameObject;
		FreeItem freeItem = ui<FreeItem> (gemsPage, "FreeItem");
		button (freeItem.gameObject, "FreeItemButton", "free_video", freeItem.gameObject, "press");
	}

	/// <summary>
	/// A reward view (LanreNo.Reward): the amount with its coin, gem or XP icon, an item with its count.
	/// </summary>
	static LanreNo.Reward reward (GameObject parent, string name) {
		LanreNo.Reward r = ui<LanreNo.Reward> (parent, name);
		r.valueText = text (r.gameObject, name + "Value", "");
		r.moneyImage = ui<Image> (r.gameObject, name + "Coins");
		r.coinImage = ui<Image> (r.gameObject, name + "Gems");
		r.starImage = ui<Image> (r.gameObject, name + "XP");
		r.itemImage = ui<Image> (r.gameObject, name + "Item");
		r.quantityView = ui<RectTransform> (r.gameObject, name + "Quantity").gameObject;
		r.quantityText = text (r.quantityView, name + "QuantityText", "");
		return r;
	}

	static MoneyView moneyView (GameObject parent, string name) {
		MoneyView v = ui<MoneyView> (parent, name);
		v.normalImage = ui<Image> (v.gameObject, name + "Coins");
		v.specialImage = ui<Image> (v.gameObject, name + "Gems");
		v.text = text (v.gameObject, name + "Text", "");
		return v;
	}
}
