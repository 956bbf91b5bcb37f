/*
 * Shop entry for one castle, looked up in CastleAttrs by this GameObject's name. OnEnable fills
 * the static labels, hands the castle's minimum rank to the sibling LockedView and forces a first
 * refresh. Update then swaps the owned and buy views only when availability changes. buy checks
 * rank, charges through MoneyView.buy, reports analytics and achievement events, marks the castle
 * available, passes its id to Globals.castles.set and awards its stars. getOrder sorts entries by
 * castle id.
 */
using UnityEngine;
using UnityEngine.UI;

public class CastleItem : BaseItem {
	public Text nameText;
	public Image image;
	public MoneyView moneyView;
	public StarsView starsView;
	public GameObject buyView;
	public GameObject avalibleView;
	public Text floorsText;
	public Text limitText;

	private bool lastAvail = false;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		CastleValues attr = CastleAttrs.get(name);
		// The cached flag keeps SetActive from being called every frame.
		if(attr.avalible != lastAvail) {
			avalibleView.SetActive(attr.avalible);
			buyView.SetActive(!attr.avalible);
			lastAvail = attr.avalible;
		}
	}

	void OnEnable () {
		CastleValues attr = CastleAttrs.get(name);
		image.sprite = attr.sprite;
		nameText.text = TextLang.get(attr.showName);
		moneyView.Build(attr.isSpecial, attr.value);
		starsView.Build(attr.stars);
		floorsText.text = attr.floors + " "+ TextLang.get("floors");
		limitText.text = TextLang.get("limit") + ":" + attr.capacity;
		// Seeding lastAvail with the opposite value makes the Update call below always see a
		// change and set both views.
		lastAvail = !attr.avalible;
		GetComponent<LockedView>().rank = attr.minRank;
		Update();
	}

	public void buy() {
		CastleValues attr = CastleAttrs.get(name);
		if(Stars.instance.rank < attr.minRank) {
			MsgManager.show(TextLang.get("need_rank"), true);
			return;
		}
		// Nothing below runs unless MoneyView.buy returns true, so a failed payment changes no
		// state.
		if(MoneyView.buy(attr.isSpecial, attr.value, null, attr.name)) {
			if (attr.isSpecial) {
				Analytics.LogEvent("Buy_Castle", "Gems", attr.name, 0);
			} else {
				Analytics.LogEvent("Buy_Castle", "Coins", attr.name, 0);
			}
#region Social
			SocialController.instance.sendEvent("ACHIEVEMENT_ID_CASTLE_BOUGHT", (uint) attr.value);
			if (attr.isSpecial) {
				SocialController.instance.sendEvent("ACHIEVEMENT_ID_CASTLE_BOUGHT_GEMS", (uint) attr.value);
			}
			if (attr.id == 4) {
				SocialController.instance.sendEvent("ACHIEVEMENT_ID_CASTLE_4", (uint) attr.value);
			}
			if (attr.id == 7) {
				SocialController.instance.sendEvent("ACHIEVEMENT_ID_CASTLE_7", (uint) attr.value);
			}
#endregion
			// Availability is set only after payment. The following set(id) is the same call
			// CastleSelectItem.select uses to choose a castle.
			attr.avalible = true;
			Globals.castles.set(attr.id);
			Stars.instance.addStars(attr.stars, attr.name);
		}
	}

	public override int getOrder() {
		CastleValues attr = CastleAttrs.get(name);
		return attr.id;
	}
}
