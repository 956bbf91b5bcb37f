/*
 * Collection entry for one monster in MonsterAttrs. Update redraws when quantity, the known flag,
 * value or size record changes. Unknown monsters get the gray material on every image and show
 * unknowValue instead of a price. Selling is offered only for known monsters the player holds
 * while not viewing another player. remove sells the whole stack, logs events by rarity and zeroes
 * the quantity. getOrder sorts by rarity.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterItem : BaseItem {
	public MonsterView monsterView;
	public Text quantityText;
	public GameObject quantityView;
	public MoneyView moneyView;
	public Text unknowValue;
	public GameObject sellButton;
	public MoneyView sellMoneyView;
	public Material grayMaterial;

	private bool lastKnow = false;
	private int lastQuantity = -1;
	private int lastValue = -1;
	private float lastSize = -1;

	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
		MonsterValues attr = MonsterAttrs.get(name);
		int quantity = attr.quantity;
		if(quantity != lastQuantity || attr.know != lastKnow || attr.value != lastValue || attr.sizeRecord != lastSize) {
			monsterView.Build(name);
			quantityText.text = quantity.ToString();
			if(quantity > 0) {
				quantityView.SetActive(true);
			}
			else {
				quantityView.SetActive(false);
			}
			bool canSell = quantity > 0 && !MultiplayerSocial.instance.isView();
			unknowValue.gameObject.SetActive(!attr.know);
			// When selling is possible, the unit price is hidden and sellButton is shown instead.
			moneyView.gameObject.SetActive(attr.know && !canSell);
			monsterView.spriteImage.material = attr.know ? null : grayMaterial;
			monsterView.dayImage.material = attr.know ? null : grayMaterial;
			monsterView.nightImage.material = attr.know ? null : grayMaterial;
			monsterView.backImage.material = attr.know ? null : grayMaterial;
			unknowValue.material = attr.know ? null : grayMaterial;
			sellButton.SetActive(canSell && attr.know);
			moneyView.Build(false, attr.value);
			// The sale total is value × quantity, e.g. 150 × 3 = 450, the same amount remove
			// credits.
			sellMoneyView.Build(false, attr.value * attr.quantity);
			lastQuantity = quantity;
			lastKnow = attr.know;
			lastValue = attr.value;
			lastSize = attr.sizeRecord;
		}
	}

	public void remove() {
		MonsterValues attr = MonsterAttrs.get(name);
		Money.add(attr.value * attr.quantity);
		Sounds.PlayBuySellSucess();
		Analytics.LogEvent("Sell_Monster_Section", attr.section.ToString(), attr.name, attr.value * attr.quantity);
#region Social
		SocialController.instance.sendEvent("ACHIEVEMENT_ID_MONSTER_SOLD", (uint)(attr.value * attr.quantity));
		// Rarity 1 to 5 map to the five labelled events. Any other rarity sends only the section
		// and total events.
		if(attr.rarity == 1) {
			Analytics.LogEvent("Sell_Monster_Rarity", "Common", attr.name, attr.value * attr.quantity);
			SocialController.instance.sendEvent("ACHIEVEMENT_ID_COMMON_SOLD", (uint)(attr.value * attr.quantity));
		}
		else if(attr.rarity == 2) {
			Analytics.LogEvent("Sell_Monster_Rarity", "Uncommon", attr.name, attr.value * attr.quantity);
			SocialController.instance.sendEvent("ACHIEVEMENT_ID_UNCOMMON_SOLD", (uint)(attr.value * attr.quantity));
		}
		else if(attr.rarity == 3) {
			Analytics.LogEvent("Sell_Monster_Rarity", "Rare", attr.name, attr.value * attr.quantity);
			SocialController.instance.sendEvent("ACHIEVEMENT_ID_RARE_SOLD", (uint)(attr.value * attr.quantity));
		}
		else if(attr.rarity == 4) {
			Analytics.LogEvent("Sell_Monster_Rarity", "Epic", attr.name, attr.value * attr.quantity);
			SocialController.instance.sendEvent("ACHIEVEMENT_ID_EPIC_SOLD", (uint)(attr.value * attr.quantity));
		}
		else if(attr.rarity == 5) {
			Analytics.LogEvent("Sell_Monster_Rarity", "Lend", attr.name, attr.value * attr.quantity);
			SocialController.instance.sendEvent("ACHIEVEMENT_ID_LEGENDARY_SOLD", (uint)(attr.value * attr.quantity));
		}
#endregion
		// Quantity is cleared last so the totals above use the full stack. The next Update sees
		// the change and hides the badge and sell button.
		attr.quantity = 0;
	}

	public bool isKnow() {
		MonsterValues attr = MonsterAttrs.get(name);
		return attr.know;
	}

	void OnEnable () {
		MonsterValues attr = MonsterAttrs.get(name);
		// Seeding lastKnow with the opposite of know forces the Update below to redraw.
		lastKnow = !attr.know;
		lastQuantity = -1;
		lastValue = -1;
		lastSize = -1;
		Update();
	}

	public override int getOrder() {
		MonsterValues attr = MonsterAttrs.get(name);
		return attr.rarity;
	}
}
