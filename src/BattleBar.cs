/*
 * Moves a meter value between minValue and maxValue at randomly changing speeds and draws it on a
 * BarView. start sets the range and the bar width, then calls play, which resets the value and the
 * speed; stop freezes the value and shows it. Update moves the value in unscaled time and pauses
 * while the tutorial step has stopBattle set. It also runs fixedUpdate on a fixed step, which
 * eases speed toward toSpeed and the bar width toward maxValue*barSizeFactor.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleBar : MonoBehaviour {
	public BarView bar;
	
	public float minSpeedDelay, maxSpeedDelay;
	public float minSpeed, maxSpeed;

	public Text barValueText;

	public Text minText, maxText;

	public float resizeSmooth;
	public float speedSmooth;

	public float barSizeFactor;

	[HideInInspector]
	public float value, minValue, maxValue;

	private float speedTime, toSpeed, speed;
	private float fixedTime;
	
	private bool stoped = false;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		Step step = TutorialManager.getStep ();
		
		if (!stoped) {
			if (step == null || !step.stopBattle) {
				speedTime -= Time.unscaledDeltaTime;
				if (speedTime < 0) {
					speedTime = Random.Range (minSpeedDelay, maxSpeedDelay);
					// With int arguments, Random.Range(-1, 1) returns -1 or 0, and Mathf.Sign(0)
					// is 1, so the new direction is negative or positive with equal odds.
					toSpeed = Random.Range (minSpeed, maxSpeed)*Mathf.Sign(Random.Range (-1, 1));
				}
				
				value += speed*Time.unscaledDeltaTime;
				
				// When the value reaches an end while moving toward it, the target speed flips and
				// speed drops to 0, so the bar eases back from rest.
				if (value >= maxValue && speed > 0) {
					toSpeed = -toSpeed;
					speed = 0;
				}
				
				if (value <= minValue && speed < 0) {
					toSpeed = -toSpeed;
					speed = 0;
				}
				
				value = Mathf.Clamp (value, minValue, maxValue);
				
				minText.text = Mathf.FloorToInt (minValue).ToString ();
				maxText.text = Mathf.FloorToInt (maxValue).ToString ();
		
				// The fill is value/maxValue, not relative to minValue. For example, value 30 with
				// maxValue 60 fills half the bar.
				bar.Build (value/maxValue);
			}
		}
		fixedTime += Time.unscaledDeltaTime;
		// Runs one fixedUpdate per whole fixed step that has built up. With fixedDeltaTime 0.02
		// and a 0.05 s frame, it runs two steps and carries 0.01 over.
		while (fixedTime > Time.fixedDeltaTime) {
			fixedUpdate ();
			fixedTime -= Time.fixedDeltaTime;
		}
	}
	
	void fixedUpdate () {
		RectTransform r = bar.GetComponent<RectTransform> ();
		
		// Each step closes 1/speedSmooth of the gap. With speedSmooth 4, a speed of 0 heading for
		// 8 becomes 2, then 3.5.
		speed += (toSpeed - speed)/speedSmooth;
		
		r.sizeDelta += new Vector2 (maxValue*barSizeFactor - r.sizeDelta.x, 0)/resizeSmooth;
	}

	public void stop () {
		barValueText.gameObject.SetActive (true);
		barValueText.GetComponent<Animator> ().Play ("Anim");
		barValueText.text = value.ToString ("0.0");
		
		stoped = true;
	}

	public void play (float startValue, float startSpeedFactor) {
		value = Mathf.Clamp (startValue, minValue, maxValue);
		bar.Build (value/maxValue);
		
		// startSpeedFactor scales the first target speed. start passes 0, so the bar stays still
		// until speedTime first runs out.
		toSpeed = Random.Range (minSpeed, maxSpeed)*startSpeedFactor;
		speed = 0;
		
		speedTime = Random.Range (minSpeedDelay, maxSpeedDelay);
		
		stoped = false;
	}
	
	public void start (float minValue, float maxValue) {
		this.minValue = minValue;
		this.maxValue = maxValue;
		
		RectTransform r = bar.GetComponent<RectTransform> ();
		r.sizeDelta = new Vector2 (maxValue*barSizeFactor, r.sizeDelta.y);
		barValueText.gameObject.SetActive (false);
		
		minText.text = Mathf.FloorToInt (minValue).ToString ();
		maxText.text = Mathf.FloorToInt (maxValue).ToString ();
		play (0, 0);
	}
}
