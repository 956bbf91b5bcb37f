/*
 * Shows the hourly hunt output of the hunt-cabin item named by the sibling Item component.
 */
using UnityEngine;
using UnityEngine.UI;

public class HuntCabinItem : MonoBehaviour {
	public Text speedText;

	// Use this for initialization
	void Start () {
	
	}

	void OnEnable () {
		Item item = GetComponent<Item>();
		HuntCabinObject attr = ItemsAttrs.get(item.name).o.GetComponent<HuntCabinObject>();
		// Output is huntSpeed × capacity × 60, truncated to int. For example, speed 0.5 and
		// capacity 4 give 120.
		speedText.text = (int) (attr.huntSpeed * attr.capacity * 60f) + "/" + TextLang.get("hour");
	}
}
