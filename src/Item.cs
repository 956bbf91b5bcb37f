/*
 * Shop entry for one item, looked up in ItemsAttrs by the GameObject's name. OnEnable fills the
 * sprite, texts and price and hides the buy button while another player is viewed. It then passes
 * the minimum rank to LockedView and forces a refresh. Update redraws the count badge when the
 * count changes. add checks rank and the item limit, charges through MoneyView.buy, then
 * increments the count and reports events. remove decrements only when allowed, and getOrder puts
 * coin items before gem items.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item : BaseItem {
	public Text nameText;
	public Text descText;
	public Image image;
	public Text quantityText;
	public GameObject quantityView;
	public MoneyView moneyView;
	public StarsView starsView;
	public GameObject buyButton;
	public bool resize = true;

	private int lastQuantity = -1;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		ItemAttrs attr = ItemsAttrs.get(name);
		if(lastQuantity != attr.count) {
			quantityText.text = attr.count.ToString();
			if(attr.count > 0) {
				quantityView.SetActive(true);
			}
			else {
				quantityView.SetActive(false);
			}
			lastQuantity = attr.count;	
		}
	}

	public void add() {
		ItemAttrs attr = ItemsAttrs.get(name);
		if(Stars.instance.rank < attr.minRank) {
			MsgManager.show(TextLang.get("need_rank"), true);
			return;
		}
		// When one more cannot be added, items with a rankLimit show the limit message, while
		// others only play the failure sound.
		if(!attr.canAdd(1)) {
			if(attr.rankLimit != null) {
				MsgManager.show(TextLang.get("item_limit_reached"), true);
			}
			else {
				Sounds.PlayBuySellFailed();	
			}
			return;
		}
		if(MoneyView.buy(attr.specialMoney, attr.value, null, attr.name)) {
			// The count grows only after payment succeeds; a false result from buy leaves
			// everything unchanged.
			attr.add(1);
			if (attr.specialMoney) {
				Analytics.LogEvent("Buy_Gems_Item", attr.type.ToString(), attr.name, 0);
			} else {
				Analytics.LogEvent("Buy_Coins_Item", attr.type.ToString(), attr.name, 0);
			}
#region Social
			SocialController.instance.sendEvent("ACHIEVEMENT_ID_ITEM_BOUGHT", (uint)(attr.specialMoney ? Money.getFromCoins(attr.value) : attr.value));
			if (attr.specialMoney) {
				SocialController.instance.sendEvent("ACHIEVEMENT_ID_ITEM_BOUGHT_GEMS", (uint)attr.value);
				// Only gem purchases send per-category events. Item types outside the five listed
				// send none.
				switch (attr.type) {
					case ItemType.Bed:
						SocialController.instance.sendEvent("ACHIEVEMENT_ID_BED_GEMS", (uint)attr.value);
						break;
					case ItemType.LivingRoom:
						SocialController.instance.sendEvent("ACHIEVEMENT_ID_LIVING_ROOM_GEMS", (uint)attr.value);
						break;
					case ItemType.Kitchen:
						SocialController.instance.sendEvent("ACHIEVEMENT_ID_KITCHEN_GEMS", (uint)attr.value);
						break;
					case ItemType.Bathroom:
						SocialController.instance.sendEvent("ACHIEVEMENT_ID_BATHROOM_GEMS", (uint)attr.value);
						break;
					case ItemType.Others:
						SocialController.instance.sendEvent("ACHIEVEMENT_ID_OTHERS_GEMS", (uint)attr.value);
						break;
					default:
						break;
				}
			}
#endregion	
		}
	}

	public bool remove() {
		ItemAttrs attr = ItemsAttrs.get(name);
		// remove reports false and changes nothing when the count cannot drop by one.
		if(!attr.canAdd(-1)) {
			return false;
		}
		attr.add(-1);
		return true;
	}

	public override int getOrder() {
		ItemAttrs attr = ItemsAttrs.get(name);
		// Gem items get 99999 added so they sort after coin items, and orderOffset shifts an item
		// within its group. For example, coin value 300 gives 300, and gem value 5 gives 100004.
		if(attr.specialMoney) {
			return attr.value + 99999 + attr.orderOffset;	//gems
		}
		else {
			return attr.value + attr.orderOffset;
		}
	}

	void OnEnable () {
		ItemAttrs attr = ItemsAttrs.get(name);
		image.sprite = attr.spriteUI;
		if(resize) {
			// The image is sized to the sprite's own pixel rect when resize is on.
			image.rectTransform.sizeDelta = new Vector2(attr.spriteUI.rect.width, attr.spriteUI.rect.height); 
		}
		// nameText, descText, moneyView and starsView are optional here. buyButton and the
		// LockedView component are used without checks.
		if(nameText != null) {
			nameText.text = TextLang.get("Items", ',', attr.showName);
		}
		if(descText != null) {
			descText.text = TextLang.get(attr.desc);
		}
		if(moneyView != null) {
			moneyView.Build(attr.specialMoney, attr.value);
		}
		if(starsView != null) {
			starsView.Build(attr.stars);
		}
		// Clearing lastQuantity makes the Update below redraw the badge.
		lastQuantity = -1;
		buyButton.SetActive(!MultiplayerSocial.instance.isView());
		GetComponent<LockedView>().rank = attr.minRank;
		Update();
	}
}
