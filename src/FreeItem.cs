/*
 * press shows an ad through AdsManager with this GameObject. Reward builds a coin reward of 2,
 * applies it with process and shows it on RewardScreen.
 */
using UnityEngine;

public class FreeItem : MonoBehaviour {

	public void press() {
		AdsManager.Show(gameObject);
	}

	void Reward() {
		MissionRewardAttr _reward = new MissionRewardAttr();
		_reward.coin = true;
		_reward.value = 2;
		_reward.process();
		RewardScreen.show(TextLang.get("earned"), _reward, Color.black, Color.white);
	}
}
