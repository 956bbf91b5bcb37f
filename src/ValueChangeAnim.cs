/*
 * Shows a value change as flying text. Animate places the text at a source position and colors it
 * by sign; after startDelay it moves to endPos and fades over duration with cubic easing. When the
 * flight ends, or at once if no transform is given, the animator plays Good, Bad or Idle and
 * animText pulses to the sign color and animScale size, then back, over animDuration. OnEnable
 * hides the text and restores animText's captured color and scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValueChangeAnim : MonoBehaviour {
	public Transform endPos;
	public Animator anim;
	public Text animText;
	
	public Text text;
	
	public bool moneyFormat;
	
	public float startDelay = 1.0f;
	public float duration = 2.0f;
	
	public float animDuration = 2.0f;
	
	public bool positiveChar = true;
	public Color positiveColor = Color.green;
	public Color negativeColor = Color.red;
	
	public float animScale = 2.0f;
	
	private Color startColor;
	private Vector3 startScale;

	private Vector3 startPos;

	private float t = 0;
	private float hit_t = 0;
	
	private float value;
	
	private bool hit = false;
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (text != null && text.gameObject.activeSelf) {
			t += Time.unscaledDeltaTime;
			
			float k = Mathf.Clamp01(t/duration);
			// Cubing slows the start: halfway through, k is 0.125.
			k = k*k*k;
			
			// t starts at -startDelay, so k stays 0 during the delay and the text sits at full
			// alpha at its start position.
			if (t > duration) {
				text.gameObject.SetActive (false);
				if (anim != null) anim.Play (value > 0 ? "Good" : (value < 0 ? "Bad" : "Idle"));
				hit = true;
				hit_t = 0;
			}
			
			if (endPos != null) text.transform.position = Vector3.Lerp (startPos, endPos.transform.position, k);
			
			Color c = text.color;
			c.a = Mathf.Lerp (1, 0, k);
			text.color = c;
		}
		
		if (animText != null && hit) {
			hit_t += Time.unscaledDeltaTime;
			
			float k = Mathf.Clamp01(hit_t/animDuration);
			
			// Zero counts as negative here and gets negativeColor.
			Color col = value > 0 ? positiveColor : negativeColor;
			
			// The first half moves toward col and grows the text. With animScale 2, k 0.25 is
			// halfway to col at 1.5 times the scale.
			if (k < 0.5f) {
				animText.color = Color.Lerp (startColor, col, k*2f);
				animText.transform.localScale = Vector3.Lerp (startScale, startScale*animScale, k*2f);
			} else if (k < 1) {
				animText.color = Color.Lerp (col, startColor, (k-0.5f)*2f);
				animText.transform.localScale = Vector3.Lerp (startScale*animScale, startScale, (k-0.5f)*2f);
			} else {
				hit = false;
			}
		}
	}
	
	public void Animate (float value, Transform trans) {
		this.value = value;
		if (trans == null) {
			if (anim != null) anim.Play (value > 0 ? "Good" : (value < 0 ? "Bad" : "Idle"));
			hit = true;
			hit_t = 0;
			return;
		}
		
		if (trans.GetComponent<RectTransform> () == null) {
			// Positions of non-UI objects are converted to screen space to match the UI text.
			startPos = Camera.main.WorldToScreenPoint (trans.transform.position);
		} else {
			startPos = trans.transform.position;
		}

		text.gameObject.SetActive (true);
		text.color = value > 0 ? positiveColor : negativeColor;
		text.transform.position = startPos;
		text.text = (value > 0 && positiveChar ? "+" : string.Empty) + (moneyFormat ? Money.getFormated ((int)value) : value.ToString ("0.0"));

		t = -startDelay;
		
		hit = false;
	}
	
	public bool isPlaying () {
		// True while the flying text is still shown.
		return text != null && text.gameObject.activeSelf;
	}

	void OnEnable () {
		if (text != null) text.gameObject.SetActive (false);
		if (animText != null) {
			// Color and scale are captured only on the first enable, while startScale is still
			// zero.
			if (startScale == Vector3.zero) {
				startScale = animText.transform.localScale;
				startColor = animText.color;
			}
			animText.color = startColor;
			animText.transform.localScale = startScale;
		}
		hit = false;
	}
}
