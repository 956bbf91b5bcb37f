/*
 * Global colours and the item value factor, reachable through instance once Awake has run.
 */
using UnityEngine;

public class Values : MonoBehaviour {

	public static Values instance;
	public Color moneyColor;
	public Color specialMoneyColor;
	public Color starsColor;
	public float itemValueFactor;

	void Awake () {
		instance = this;
	}
}
