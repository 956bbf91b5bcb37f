/*
 * Builds the Game scene's mission side at startup: the reward and roulette screens, a free gems
 * entry in the shop, one NPC with its missions and dialog, its sprite and a roulette button on the
 * Forest map, the monsters menu entries, the discovery screen, the notices and the stock prices.
 * missions() creates each screen with the ui, overlay, text and button helpers and fills its
 * fields. The small helpers below turn compact arguments into mission data, or into child elements
 * named from a common prefix. The last loop runs after every monster entry exists and decides
 * which monsters keep a fixed price.
 */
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
		// screen is set first because the text, background and reward below all hang from it;
		// background is read from the overlay object itself rather than created.
		rewardScreen.screen = overlay (rewardScreen.gameObject, "RewardView");
		rewardScreen.text = text (rewardScreen.screen, "RewardText", "");
		rewardScreen.background = rewardScreen.screen.GetComponent<Image> ();
		rewardScreen.reward = missionReward (rewardScreen.screen, "Reward");
		button (rewardScreen.screen, "RewardOk", "ok", rewardScreen.gameObject, "hide");

		// Roulette: sixteen slots of coins, a spin for coins or for a video.
		RouletteScreen roulette = ui<RouletteScreen> (canvas, "RouletteScreen");
		roulette.screen = overlay (roulette.gameObject, "RouletteView");
		langText (roulette.screen, "RouletteTitle", "roulette");
		roulette.roulette = ui<Image> (roulette.screen, "Wheel");
		roulette.roulette.sprite = blank;
		roulette.buttons = ui<RectTransform> (roulette.screen, "RouletteButtons").gameObject;
		// button returns the RouletteBuy object, which becomes the parent of the price view, so
		// the spin price is shown on the button itself.
		roulette.moneyView = missionPrice (button (roulette.buttons, "RouletteBuy", "spin", roulette.gameObject, "buy"), "RoulettePrice");
		button (roulette.buttons, "RouletteVideo", "watch_video", roulette.gameObject, "video");
		button (roulette.buttons, "RouletteClose", "back", roulette.gameObject, "hide");
		roulette.value = 500;
		roulette.accel = 30;
		roulette.minSpeed = 10;
		roulette.maxSpeed = 20;
		roulette.friction = 10;
		// rewards is indexed by slot, sixteen entries in order: the small payouts recur, 2000 sits
		// at index 7 and 5000 at the last index.
		roulette.rewards = new int[] { 100, 500, 200, 1000, 100, 250, 200, 2000, 100, 500, 200, 1000, 100, 250, 200, 5000 };

		// Free gems for a video, in the shop's gems page.
		GameObject gemsPage = menus.shopSwap.menus [6].GetComponent<ScrollRect> ().content.gameObject;
		FreeItem freeItem = ui<FreeItem> (gemsPage, "FreeItem");
		button (freeItem.gameObject, "FreeItemButton", "free_video", freeItem.gameObject, "press");

		// The NPC: fixed missions (monsters for coins, a size for gems, a special monster for XP,
		// monsters for an item), then random ones from its seed.
		NPC npc = new NPC ();
		npc.sprite = blank;
		npc.map = 0;
		npc.valueAmmount = 600;
		npc.valuefactor = 1;
		// Each mission() call builds one MissionAttrs. quest_1, for example, gets two monster
		// tasks, Goblin x3 and Frog x2, both with minSize -1, and a reward of value 1 with coin
		// false; quest_3 has no monsters at all.
		npc.missions = new MissionAttrs[] {
			mission ("quest_1", new string[] { "Goblin", "Frog" }, new int[] { 3, 2 }, -1, missionPay (1, false, 0, "", 0)),
			mission ("quest_2", new string[] { "Wolf" }, new int[] { 1 }, 1.5f, missionPay (5, true, 0, "", 0)),
			mission ("quest_3", new string[0], new int[0], -1, missionPay (0, false, 10, "", 0)),
			mission ("quest_4", new string[] { "Bat" }, new int[] { 3 }, -1, missionPay (0, false, 0, "Plant", 2))
		};
		// Index 2 is quest_3, the mission with an empty monster list; mission() left its special
		// monster fields empty, so these two lines give it its task.
		npc.missions [2].specialMonster = "Troll";
		npc.missions [2].specialMonsterName = "Old Troll";
		// 5-8 against the Bow's 4-8: won with the Boost power-up (6-10), harder than the Troll's 3-6.
		npc.missions [2].specialMonsterBoost = 2;
		// Replaces the whole NPC array, so this one NPC sits at index 0.
		globals._npcs.npcs = new NPC[] { npc };

		// The mission dialog.
		MissionScreen missionScreen = ui<MissionScreen> (canvas, "MissionScreen");
		missionScreen.screen = overlay (missionScreen.gameObject, "MissionView");
		DialogNPC dialog = ui<DialogNPC> (missionScreen.screen, "Dialog");
		missionScreen.dialog = dialog;
		dialog.image = ui<Image> (dialog.gameObject, "NPCImage");
		dialog.missionNameText = text (dialog.gameObject, "MissionName", "");
		dialog.missionText = text (dialog.gameObject, "MissionText", "");
		// The dialog holds three button views, one for each mission state: normal (accept,
		// refuse), accepted (give up, back) and end (complete); the task views after them cover
		// monsters, a size, a special monster and plain text.
		dialog.missionNormalView = ui<RectTransform> (dialog.gameObject, "MissionNormal").gameObject;
		button (dialog.missionNormalView, "MissionAccept", "accept", dialog.gameObject, "accept");
		button (dialog.missionNormalView, "MissionRefuse", "refuse", dialog.gameObject, "refuse");
		dialog.missionAcceptView = ui<RectTransform> (dialog.gameObject, "MissionAccepted").gameObject;
		button (dialog.missionAcceptView, "MissionGiveUp", "give_up", dialog.gameObject, "giveUp");
		button (dialog.missionAcceptView, "MissionClose", "back", dialog.gameObject, "end");
		dialog.missionEndView = ui<RectTransform> (dialog.gameObject, "MissionEnd").gameObject;
		button (dialog.missionEndView, "MissionComplete", "complete", dialog.gameObject, "complete");
		dialog.taskMonstersView = ui<GridLayoutGroup> (dialog.gameObject, "TaskMonsters").gameObject;
		dialog.taskSizeView = ui<RectTransform> (dialog.gameObject, "TaskSize").gameObject;
		dialog.missionTaskSizeImage = ui<Image> (dialog.taskSizeView, "TaskSizeImage");
		dialog.missionTaskSizeText = text (dialog.taskSizeView, "TaskSizeText", "");
		dialog.taskSpecialView = ui<RectTransform> (dialog.gameObject, "TaskSpecial").gameObject;
		dialog.missionTaskSpecialImage = ui<Image> (dialog.taskSpecialView, "TaskSpecialImage");
		dialog.missionTaskSpecialText = text (dialog.taskSpecialView, "TaskSpecialText", "");
		dialog.taskTextView = ui<RectTransform> (dialog.gameObject, "TaskText").gameObject;
		dialog.missionTaskText = text (dialog.taskTextView, "TaskTextText", "");
		dialog.reward = missionReward (dialog.gameObject, "MissionReward");
		GameObject task = prefab ("MissionMonster");
		// The RectTransform goes on before any child is added, so the task's children are made
		// under a UI transform.
		task.AddComponent<RectTransform> ();
		MissionMonster monsterTask = task.AddComponent<MissionMonster> ();
		monsterTask.image = ui<Image> (task, "TaskImage");
		monsterTask.quantity = ui<RectTransform> (task, "TaskQuantity").gameObject;
		monsterTask.quantityText = text (monsterTask.quantity, "TaskQuantityText", "");
		monsterTask.check = ui<Image> (task, "TaskCheck").gameObject;
		// The same template is registered under UI/MissionMonster and also kept as the dialog's
		// monsterBase; it is set active only after registering.
		Resources.register ("UI/MissionMonster", task);
		task.SetActive (true);
		dialog.monsterBase = monsterTask;

		// The NPC and the roulette stand on the hunting map, tapped through Manager's click layer.
		GameObject map = Resources.Load<GameObject> ("Objects/Maps/Forest");
		if (map != null) {
			Renderer npcSprite = sprite (map.transform, "NPC", Vector3.one);
			npcSprite.transform.localPosition = new Vector3 (3, 3, 0);
			// Both sprites get a BoxCollider2D so a 2D hit test can find them; they stand mirrored
			// at x 3 and -3, both at y 3.
			npcSprite.gameObject.AddComponent<BoxCollider2D> ();
			DialogButton talk = npcSprite.gameObject.AddComponent<DialogButton> ();
			talk.i = 0;
			// dialogNew is a child of the NPC sprite, at 0.3 scale and one unit above it.
			talk.dialogNew = sprite (npcSprite.transform, "DialogNew", Vector3.one * 0.3f).gameObject;
			talk.dialogNew.transform.localPosition = new Vector3 (0, 1, 0);
			Renderer wheel = sprite (map.transform, "RouletteButton", Vector3.one);
			wheel.transform.localPosition = new Vector3 (-3, 3, 0);
			wheel.gameObject.AddComponent<BoxCollider2D> ();
			wheel.gameObject.AddComponent<RouletteButton> ();
			Resources.register ("Objects/Maps/Forest", map);
		}

		// The monsters menu: one entry a monster in its section's page.
		menus.monstersMenu.AddComponent<MonsterMenuManager> ();
		foreach (MonsterValues m in monsterAttrs.monstersAttrs) {
			// Every entry goes into monsterSwap.menus[2]'s content, whatever its section; the
			// section is only stored on the item as a string.
			GameObject page = menus.monsterSwap.menus [2].GetComponent<ScrollRect> ().content.gameObject;
			MonsterItem item = ui<MonsterItem> (page, "MonsterItem" + m.name);
			item.name = m.name;
			item.section = m.section.ToString ();
			// Names come from a prefix: for a monster named Goblin the entry is MonsterItemGoblin,
			// monsterView makes MonsterItemGoblinView with children such as
			// MonsterItemGoblinLayout, and the other parts end in Quantity, Count, Value, Unknown
			// and Sell.
			item.monsterView = monsterView (item.gameObject, "MonsterItem" + m.name);
			item.quantityView = ui<RectTransform> (item.gameObject, "MonsterItem" + m.name + "Quantity").gameObject;
			item.quantityText = text (item.quantityView, "MonsterItem" + m.name + "Count", "");
			item.moneyView = missionPrice (item.gameObject, "MonsterItem" + m.name + "Value");
			item.unknowValue = text (item.gameObject, "MonsterItem" + m.name + "Unknown", "???");
			item.sellButton = button (item.gameObject, "MonsterItem" + m.name + "Sell", "sell", item.gameObject, "remove");
			// The sell price is built inside the sell button and named with SellValue, apart from
			// the entry's own value view.
			item.sellMoneyView = missionPrice (item.sellButton, "MonsterItem" + m.name + "SellValue");
			// Each entry gets its own Material on the Sprites/Default shader.
			item.grayMaterial = new Material (Shader.Find ("Sprites/Default"));
		}

		// The discovery screen, the catch notices and the prices.
		MonsterFoundManager found = ui<MonsterFoundManager> (canvas, "MonsterFoundManager");
		found.screen = overlay (found.gameObject, "MonsterFoundView");
		langText (found.screen, "MonsterFoundTitle", "new_monster");
		found.monsterView = monsterView (found.screen, "MonsterFound");
		// The screen is copied into a local so that the Ok listener closes the overlay, not the
		// manager's object.
		GameObject foundView = found.screen;
		ui<Button> (found.screen, "MonsterFoundOk").onClick.AddListener (() => foundView.SetActive (false));
		NoticeList notices = ui<NoticeList> (canvas, "NoticeList");
		notices.maxChilds = 3;
		notices.noticeBase = ui<NoticeItem> (notices.gameObject, "Notice");
		notices.noticeBase.image = ui<Image> (notices.noticeBase.gameObject, "NoticeImage");
		notices.noticeBase.quantity = text (notices.noticeBase.gameObject, "NoticeCount", "");
		notices.noticeBase.fadeDelay = 3;
		notices.noticeBase.gameObject.AddComponent<Animator> ();
		// noticeBase gets its image, count text and Animator first and is then hidden.
		notices.noticeBase.gameObject.SetActive (false);
		root ("StockManager").AddComponent<StockManager> ().autoVarInterval = 10;
		// StockManager trades value between monsters of one rarity: one alone in its rarity keeps its price.
		foreach (MonsterValues m in monsterAttrs.monstersAttrs) {
			// FindAll counts m itself, so the length is at least 1: a monster alone in its rarity
			// gives 1 < 2 and becomes fixed, while two or more give false; |= keeps a fixedPrice
			// that is already true.
			m.fixedPrice |= System.Array.FindAll (monsterAttrs.monstersAttrs, o => o.rarity == m.rarity).Length < 2;
		}
	}

	/// <summary>
	/// Derives the text keys from one key, so quest_2 gives nameText quest_2, text quest_2_text and
	/// descText quest_2_desc. One minSize applies to every monster of the mission. quantities must
	/// be at least as long as monsters or the loop throws; extra quantities are ignored, and empty
	/// arrays give a mission with no monster tasks. The special monster fields start empty for the
	/// caller to fill.
	/// </summary>
	static MissionAttrs mission (string key, string[] monsters, int[] quantities, float minSize, MissionRewardAttr pay) {
		MissionAttrs m = new MissionAttrs ();
		m.nameText = key;
		m.text = key + "_text";
		m.descText = key + "_desc";
		m.specialMonster = "";
		m.specialMonsterName = "";
		m.monsters = new MissionMonsterAttr[monsters.Length];
		for (int i = 0; i < monsters.Length; i++) {
			m.monsters [i] = new MissionMonsterAttr ();
			m.monsters [i].name = monsters [i];
			m.monsters [i].quantity = quantities [i];
			m.monsters [i].minSize = minSize;
		}
		m.reward = pay;
		return m;
	}

	/// <summary>
	/// Copies the arguments in order; quest_4's call gives value 0, coin false, stars 0, itemName
	/// Plant and itens 2.
	/// </summary>
	static MissionRewardAttr missionPay (int value, bool coin, int stars, string item, int count) {
		MissionRewardAttr r = new MissionRewardAttr ();
		r.value = value;
		r.coin = coin;
		r.stars = stars;
		r.itemName = item;
		r.itens = count;
		return r;
	}

	/// <summary>
	/// The view object is named name plus View, and its parts name plus Layout, Back, Sprite, Day,
	/// Night, Name and Size; unknowLayout gets the blank sprite.
	/// </summary>
	static MonsterView monsterView (GameObject parent, string name) {
		MonsterView v = ui<MonsterView> (parent, name + "View");
		v.layout = ui<Image> (v.gameObject, name + "Layout");
		v.backImage = ui<Image> (v.gameObject, name + "Back");
		v.spriteImage = ui<Image> (v.gameObject, name + "Sprite");
		v.dayImage = ui<Image> (v.gameObject, name + "Day");
		v.nightImage = ui<Image> (v.gameObject, name + "Night");
		v.nameText = text (v.gameObject, name + "Name", "");
		v.sizeText = text (v.gameObject, name + "Size", "");
		v.unknowLayout = blank;
		return v;
	}

	/// <summary>
	/// A reward view (LanreNo.Reward): the amount with its coin, gem or XP icon, an item with its count.
	/// </summary>
	static LanreNo.Reward missionReward (GameObject parent, string name) {
		LanreNo.Reward r = ui<LanreNo.Reward> (parent, name);
		r.valueText = text (r.gameObject, name + "Value", "");
		// Fields and element names differ: moneyImage is the Coins element, coinImage the Gems
		// element and starImage the XP element.
		r.moneyImage = ui<Image> (r.gameObject, name + "Coins");
		r.coinImage = ui<Image> (r.gameObject, name + "Gems");
		r.starImage = ui<Image> (r.gameObject, name + "XP");
		r.itemImage = ui<Image> (r.gameObject, name + "Item");
		r.quantityView = ui<RectTransform> (r.gameObject, name + "Quantity").gameObject;
		// The quantity text sits inside quantityView, so hiding that view also hides the count.
		r.quantityText = text (r.quantityView, name + "QuantityText", "");
		return r;
	}

	/// <summary>
	/// Unlike shopPrice, the icon names carry the prefix, as in RoulettePriceCoins and
	/// RoulettePriceGems, so several prices under one parent get distinct names.
	/// </summary>
	static MoneyView missionPrice (GameObject parent, string name) {
		MoneyView v = ui<MoneyView> (parent, name);
		v.normalImage = ui<Image> (v.gameObject, name + "Coins");
		v.specialImage = ui<Image> (v.gameObject, name + "Gems");
		v.text = text (v.gameObject, name + "Text", "");
		return v;
	}
}
