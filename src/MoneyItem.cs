/*
 * Store entry for a purchasable money pack. The product id is coins followed by "_gems" when type
 * is 1 and "_money" otherwise, e.g. 500_gems. That id is used for both the price lookup and the
 * purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyItem : MonoBehaviour {
	public TextLang name;
	public int coins;
	public Sprite sprite;
	public Text nameText;
	public Image image;
	public Text valueText;
	public Text quantityText;
	public int type = 1;
	// Use this for initialization
	void OnEnable () {
		nameText.text = name.get();
		valueText.text = ShopController.instance.getPrice(coins + (type == 1 ? "_gems" : "_money"));
		quantityText.text = Money.getFormated(coins);
		image.sprite = sprite;
	}

	public void buy() {
		// Type 1 checks room in PremiumMoney and type 0 checks room in Money before the store
		// purchase starts.
		if((type == 1 && PremiumMoney.canAdd(coins)) || (type == 0 && Money.canAdd(coins))) {
			ShopController.instance.BuyProductID(coins + (type == 1 ? "_gems" : "_money"));
		}
		else {
			Sounds.PlayBuySellFailed();
		}
	}
}
