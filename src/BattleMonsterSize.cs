/*
 * Picks a random monster size between min and max and shows it as "size: X.Ym". The text takes
 * recordColor when the size beats sizeRecord; special monsters show "???".
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleMonsterSize : MonoBehaviour {
	[System.NonSerialized]
	public float size;
	
	public Text text;

	public Color recordColor;
	public Color normalColor;
	
	public void start (bool special, float min, float max, float sizeRecord) {
		if (!special) {
			// Multiplying two random values skews sizes toward min. With min 1, max 3 and both
			// values 0.5, the size is 1.5.
			size = min + (max - min)*Random.value*Random.value;
			// Truncates to one decimal place, so 2.37 is shown as "2.3m".
			text.text = TextLang.get ("size")+": "+((int)size)+"."+((int)((size-(int)size)*10))+"m";
			text.enabled = max > 0;
			if (size > sizeRecord) {
				text.color = recordColor;
			} else {
				text.color = normalColor;
			}
		} else {
			text.text = TextLang.get ("size")+": ???";
			text.enabled = true;
			text.color = normalColor;
		}
	}
}
