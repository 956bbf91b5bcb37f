/*
 * Animates changes to a Text. When its string changes, the source is hidden while one copy slides
 * the new string in from above and another slides the old string out below, fading in and out.
 * Each animation frame leaves ghost copies, drawn from a pool of n texts, that fade over duration
 * and form a trail. Disabling the source text hides all copies and clears lastText, so enabling it
 * again animates in from empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextSwapAnim : MonoBehaviour {
	public int n;
	public Text text;

	public float height;
	public float duration;

	Text[] texts;
	Text newText;
	Text oldText;
	
	string lastText;
	
	float t = 0;
	bool anim = false;
	// Use this for initialization
	void Start () {
		// getFree reads texts[0], so n must be at least 1 once the swap animation runs.
		texts = new Text[n];
		for (int i = 0; i < n; i++) {
			texts[i] = Instantiate (text.gameObject).GetComponent<Text> ();
			texts[i].transform.SetParent (transform, false);
			texts[i].enabled = true;
			texts[i].gameObject.SetActive (false);
		}
		
		newText = Instantiate (text.gameObject).GetComponent<Text> ();
		newText.transform.SetParent (transform, false);
		newText.enabled = true;
		newText.gameObject.SetActive (false);

		oldText = Instantiate (text.gameObject).GetComponent<Text> ();
		oldText.transform.SetParent (transform, false);
		oldText.enabled = true;
		oldText.gameObject.SetActive (false);

		lastText = text.text;
	}
	
	// Update is called once per frame
	void Update () {
		if (!text.enabled) {
			if (newText.gameObject.activeSelf) newText.gameObject.SetActive (false);
			if (oldText.gameObject.activeSelf) oldText.gameObject.SetActive (false);
			
			foreach (Text T in texts) if (T.gameObject.activeSelf) T.gameObject.SetActive (false);
			lastText = string.Empty;
			
			anim = false;
		} else if (!text.text.Equals (lastText)) {
			newText.text = text.text;
			oldText.text = lastText;
			lastText = text.text;
			
			// Only the GameObject is hidden. The Text component stays enabled, so the enabled
			// check above still sees it as shown.
			text.gameObject.SetActive (false);
			newText.gameObject.SetActive (true);
			oldText.gameObject.SetActive (true);
			
			t = 0;
			anim = true;
		}
		
		if (anim) {
			t += Time.unscaledDeltaTime;
			// d passes 1 on the last frame, and the animation ends on the first frame where d
			// exceeds 1.
			float d = t/duration;
			
			newText.transform.position = Vector3.Lerp (text.transform.position + Vector3.up*height, text.transform.position, d);
			newText.color = new Color (text.color.r, text.color.g, text.color.b, d);
			
			oldText.transform.position = Vector3.Lerp (text.transform.position, text.transform.position - Vector3.up*height, d);
			oldText.color = new Color (text.color.r, text.color.g, text.color.b, 1-d);
			
			blur (newText);
			blur (oldText);
			
			if (d > 1) {
				anim = false;
				text.gameObject.SetActive (true);
				newText.gameObject.SetActive (false);
				oldText.gameObject.SetActive (false);
			}
		}

		foreach (Text T in texts) {
			Color c = T.color;
			// Each ghost loses 1/duration alpha per second from the alpha it was copied with, so a
			// fully opaque ghost with duration 0.5 fades out in 0.5 s.
			c.a -= Time.unscaledDeltaTime/duration;
			T.color = c;
			
			if (c.a <= 0) {
				T.gameObject.SetActive (false);
			}
		}	
	}
	
	/// <summary>
	/// Returns an inactive ghost if one comes up in the scan. Otherwise it reuses the most faded
	/// one.
	/// </summary>
	Text getFree () {
		float min = texts[0].color.a;
		Text mostFaded = texts[0];
		foreach (Text ghost in texts) {
			if (!ghost.gameObject.activeSelf) return ghost;
			if (ghost.color.a < min) {
				min = ghost.color.a;
				mostFaded = ghost;
			}
		}
		return mostFaded;
	}
	
	void blur (Text source) {
		Text ghost = getFree ();
		ghost.transform.position = source.transform.position;
		ghost.transform.localScale = source.transform.localScale;
		ghost.color = source.color;
		ghost.text = source.text;
		ghost.gameObject.SetActive (true);
	}
}
