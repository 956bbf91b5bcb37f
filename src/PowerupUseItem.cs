/*
 * Button for spending one power-up. OnEnable shows the count and enables the button only when the
 * count is positive. use spends one only when the count can drop and
 * MonsterCatchManager.usePowerup accepts it. After that the button stays disabled until the next
 * OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupUseItem : MonoBehaviour {
	public string name;
	public GameObject view;
	public Text countText;

	void OnEnable() {
		countText.text = ItemsAttrs.get(name).count.ToString();
		view.GetComponentInChildren<Button>().interactable = ItemsAttrs.get(name).count > 0;
	}

	public void use() {
		// canAdd is checked first, so usePowerup is never called when none are left.
		if(ItemsAttrs.get(name).canAdd(-1) && MonsterCatchManager.usePowerup(name)) {
			ItemsAttrs.get(name).count--;
			countText.text = ItemsAttrs.get(name).count.ToString();
			view.GetComponentInChildren<Button>().interactable = false;
		}
	}
}
