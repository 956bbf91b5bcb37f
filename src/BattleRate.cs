/*
 * Shows the rating text and plays the sound of the first entry in rates whose threshold p covers
 * the score, then restarts the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleRate : MonoBehaviour {
	public Rate[] rates;
	
	public void show (float p) {
		// The score is shifted by 1 before the threshold test. For example, -0.2 becomes 0.8, and
		// red is used because 0.8 is below 1. The last entry catches any score above every
		// threshold.
		p = p + 1;
		
		for (int i = 0; i < rates.Length; i++) {
			if (p <= rates[i].p || i == rates.Length-1) {
				Text t = GetComponent<Text> ();
				t.text = rates[i].text;
				
				rates[i].sound.Play ();
				
				break;
			}
		}
		
		if (p < 1)
			GetComponent<Text> ().color = Color.red;
		else
			GetComponent<Text> ().color = Color.green;
		
		// Turning the object off and on makes components that start on enable run again.
		gameObject.SetActive (false);
		gameObject.SetActive (true);
	}

	public void start () {
		gameObject.SetActive (false);
	}
}
