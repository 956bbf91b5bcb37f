/*
 * Writes a star total into a text field, followed by " xp".
 */
using UnityEngine;
using UnityEngine.UI;
using Extensions;

public class StarsView : MonoBehaviour {

	public Text numberText;

	public void Build(int totalStars){
		numberText.text = totalStars+" xp";
	}
}
