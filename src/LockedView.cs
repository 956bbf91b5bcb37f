/*
 * Update acts only when Stars.instance.rank differs from the last seen value. Changing the rank
 * field alone does not trigger a refresh. Locking applies the BlackWhiteGroup effect, records
 * every child Button's interactable flag, shows view and hides hide. Unlocking resets the effect,
 * restores the recorded flags and reverses both objects.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Greys its children while the player rank is below rank.
/// </summary>
public class LockedView : MonoBehaviour {
	public GameObject view;
	public GameObject hide;
	public Text rankText;
	public bool starMode = false;

	public int rank;

	/// <summary>
	/// Starts at -1 so the first Update applies a state unless the player's rank is itself -1.
	/// </summary>
	private int lastRank = -1;
	private bool[] interactableBackup;
	private Button[] buttons;
	
	// Update is called once per frame
	void Update () {
		if(lastRank != Stars.instance.rank) {
			BlackWhiteGroup bwg = GetComponent<BlackWhiteGroup>();
			if(Stars.instance.rank >= rank) {
				bwg.reset();
				// buttons is set only by a lock pass, so the recorded flags are restored once and
				// then dropped.
				if(buttons != null) {
					for(int i = 0; i < buttons.Length; i++) {
						buttons[i].interactable = interactableBackup[i];
					}
					buttons = null;
				}
				view.SetActive(false);
				if(hide != null) {
					hide.SetActive(true);
				}
			}
			else {
				bwg.set();
				buttons = GetComponentsInChildren<Button>(true);
				interactableBackup = new bool[buttons.Length];
				for(int i = 0; i < buttons.Length; i++) {
					interactableBackup[i] = buttons[i].interactable;
				}
				
				view.SetActive(true);
				if(hide != null) {
					hide.SetActive(false);
				}
			}
			if(rankText != null) {
				// starMode drops the "Lv. " prefix and shows the bare number.
				rankText.text = (starMode ? string.Empty : "Lv. ")+rank;
			}
			
			lastRank = Stars.instance.rank;
		}
	}
}
