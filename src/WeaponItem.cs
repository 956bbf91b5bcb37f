/*
 * Shop entry for the weapon at index weapon in Globals.weapons.weapons. OnEnable builds the views,
 * sets the LockedView rank and forces a refresh. Update toggles the owned view and buy button when
 * availability changes. buy checks rank, charges through MoneyView.buy, reports events, then marks
 * the weapon available and makes it the actual weapon.
 */
using UnityEngine;

public class WeaponItem : MonoBehaviour {
	public int weapon;
	public GameObject availableView;
	public WeaponView weaponView;
	public MoneyView moneyView;
	public GameObject buyButton;

	private bool lastAvail = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Weapon attr = Globals.weapons.weapons[weapon];
		if(lastAvail != attr.available) {
			availableView.SetActive(attr.available);
			// isView is read only when availability changes, so entering view mode alone does not
			// hide the button until the next OnEnable.
			buyButton.SetActive(!attr.available && !MultiplayerSocial.instance.isView());
			lastAvail = attr.available;
		}
	}

	void OnEnable() {
		Weapon attr = Globals.weapons.weapons[weapon];
		weaponView.Build(attr);
		moneyView.Build(attr.specialMoney, attr.value);
		// Seeding lastAvail with the opposite value makes the Update below set both views.
		lastAvail = !attr.available;
		GetComponent<LockedView>().rank = attr.minRank;
		Update();
	}

	public void buy() {
		Weapon attr = Globals.weapons.weapons[weapon];
		if(Stars.instance.rank < attr.minRank) {
			MsgManager.show(TextLang.get("need_rank"), true);
			return;
		}
		if(MoneyView.buy(attr.specialMoney, attr.value, null, attr.name)) {
			Analytics.LogEvent("Buy_Weapon", attr.name, 0);
#region Social
			SocialController.instance.sendEvent("ACHIEVEMENT_ID_WEAPON_BOUGHT", (uint)(attr.specialMoney ? Money.getFromCoins(attr.value) : attr.value));
			if (attr.specialMoney) {
				SocialController.instance.sendEvent("ACHIEVEMENT_ID_WEAPON_BOUGHT_GEMS", (uint)attr.value);
			}
#endregion
			// A bought weapon is owned and equipped at once.
			attr.available = true;
			Globals.weapons.actual = weapon;
		}
	}
}
