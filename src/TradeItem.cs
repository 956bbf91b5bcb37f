/*
 * Trades value premium money for a fixed 10000 coins. The trade happens only when both the removal
 * and the addition are allowed; otherwise only the failure sound plays and no balance changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TradeItem : MonoBehaviour {
	public int value;
	public Text coinsText;
	public Text moneyText;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnEnable () {
		coinsText.text = Money.getFormated(value);
		moneyText.text = Money.getFormated(10000);
	}

	public void trade () {
		if(PremiumMoney.canRemove(value) && Money.canAdd(10000)) {
			Analytics.LogEvent("Trade");
			// Both balances were checked above, so neither step is expected to be refused.
			Money.add(10000);
			PremiumMoney.remove(value, "Trade");
			Sounds.PlayBuySellSucess();
		}
		else {
			Sounds.PlayBuySellFailed();
		}
	}
}
