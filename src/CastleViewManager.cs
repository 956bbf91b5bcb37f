/*
 * Shows one castle's details and buys it. show remembers the castle name, and buy uses that name,
 * so buy is only meaningful after show. A purchase checks the player's rank, charges either
 * regular money or the special currency, and then records the castle as owned.
 */
using UnityEngine;
using UnityEngine.UI;
public class CastleViewManager : MonoBehaviour {

	public static CastleViewManager instance;
	public GameObject screen;
	public Image image;
	public Text nameText;
	public Text descriptionText;
	public Text floorsText;
	public Text capacityText;
	public MoneyView moneyView;
	public MoneyView coinsView;
	public StarsView starsView;
	public GameObject buyView;
	public GameObject buyMoneyView;
	public GameObject buyCoinsView;
	public GameObject orView;
	public GameObject availView;
	private string castleName;

	void Awake()
	{
		instance = this;
	}

	public void show(string name)
	{
		castleName = name;
		CastleValues v= CastleAttrs.get (name);
		screen.SetActive (true);
		image.sprite = v.sprite;
		nameText.text = TextLang.get (v.showName);
		floorsText.text = TextLang.get ("floors") + ": " + v.floors;
		capacityText.text = TextLang.get ("fish_boat_limit") + ": " + v.capacity;
		moneyView.Build (v.isSpecial, v.value);
		starsView.Build (v.stars);
		// The buy area is hidden for castles the player already owns and while in a multiplayer
		// view.
		buyView.SetActive (!v.avalible && !MultiplayerSocial.instance.isView());
		// Only the button of the castle's own currency.
		buyMoneyView.SetActive (!v.isSpecial);
		buyCoinsView.SetActive (v.isSpecial);
		availView.SetActive (v.avalible);
	}

	public void hide()
	{
		screen.SetActive (false);
	}

	/// <summary>
	/// The rank check runs before any money is taken. If the purchase fails or is refused, nothing
	/// below runs.
	/// </summary>
	public void buy(bool coins)
	{
		CastleValues v= CastleAttrs.get (castleName);
		if (Stars.instance.rank < v.minRank) {
			MsgManager.show (TextLang.get ("need_rank"), true);
			return;
		}
		if (MoneyView.buy (coins, v.value,name:v.name)) {
			if(coins)
			{
				Analytics.LogEvent("Buy_Gems_Castle",v.name);
			}else{
				Analytics.LogEvent("Buy_Castle",v.name);
			}
			// The castle price is cast to uint for the social event count.
			SocialController.instance.sendEvent("EVENT_ID_BUY_CASTLE",(uint)v.value);
			if(coins)SocialController.instance.sendEvent("EVENT_ID_BUY_CASTLE_GEMS",(uint)v.value);
			if(v.id==4)SocialController.instance.sendEvent("EVENT_ID_BUY_CASTLE_4",(uint)v.value);
			if(v.id==7)SocialController.instance.sendEvent("EVENT_ID_BUY_CASTLE_7",(uint)v.value);
			// This marks the castle as owned before Globals.castles.set and addStars, so the
			// castle already reads as owned when they run.
			v.avalible=true;
			Globals.castles.set(v.id);
			Stars.instance.addStars(v.stars,v.name);
			hide();
		}
	}

	public void buyWithMoney()
	{
		buy (false);
	}

	public void buyWithCoins()
	{
		buy (true);
	}
}
