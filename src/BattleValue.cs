/*
 * Keeps a tug-of-war value between -L and +L, where L is floor(resistance/subResistance). Update
 * pulls the value down by pullForce per second until it hits either end, and addValue pushes it
 * either way with a matching animation. fixedUpdate eases the bar width toward
 * startBarSize.x/subResistance and slides the marker to the value's position. After subResistance
 * changes, call updateSubResistance so the labels update and the value is moved back inside the
 * new limits.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleValue : MonoBehaviour {
	public Text valueText;
	public Text minText, maxText;
	
	public GameObject valueView;
	
	[HideInInspector]
	public float value;

	[HideInInspector]
	public float pullForce, subResistance;
	
	public float resizeSmooth;
	public float valueMoveSmooth;

	private float lastValue, resistance;

	bool stoped = false;
	
	float fixedTime;

	bool end = false;

	/// <summary>
	/// Captured from the RectTransform only on the first start. Later starts restore the first
	/// width even after the bar has shrunk.
	/// </summary>
	Vector2 startBarSize;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		Step step = TutorialManager.getStep ();
		
		if (!stoped) {
			if (step == null || !step.stopBattle) {
				// Once end is set, the pull stops. It is cleared again by start or by an addValue
				// that lands short of a limit.
				if (!end) {
					updateValue (-pullForce*Time.unscaledDeltaTime);
				
					// The text refreshes only when the value has moved at least 0.1 since the last
					// refresh.
					if (Mathf.Abs (lastValue - value) >= 0.1f) {
						valueText.text = (value > 0 ? "+" : string.Empty)+value.ToString ("0.0");
						lastValue = value;
					}
				}
			}
		}
		
		fixedTime += Time.unscaledDeltaTime;
		while (fixedTime > Time.fixedDeltaTime) {
			fixedUpdate ();
			fixedTime -= Time.fixedDeltaTime;
		}
	}
	
	void fixedUpdate () {
		RectTransform r = GetComponent<RectTransform> ();

		r.sizeDelta +=  new Vector2 (startBarSize.x/subResistance - r.sizeDelta.x, 0)/resizeSmooth;
		
		// The marker x is half the width times value/L, so value = L sits on the right edge. With
		// width 400, value 5 and L 10, x is 100.
		Vector3 newPos = new Vector3(r.sizeDelta.x*(value/getResistence ())*0.5f, valueView.transform.localPosition.y, valueView.transform.localPosition.z);
		
		valueView.transform.localPosition += (newPos - valueView.transform.localPosition)/valueMoveSmooth;
	}

	float getResistence () {
		// For example, resistance 25 with subResistance 2 gives a limit of 12.
		return Mathf.Floor (resistance/subResistance);
	}

	public void stop () {
		stoped = true;
	}
	
	public void play () {
		stoped = false;
	}

	void updateValue (float d) {
		// end records whether this step reaches or passes a limit. The value itself is then
		// clamped to the limit.
		end = value+d >= getResistence () || value+d <= -getResistence ();
		value = Mathf.Clamp (value+d, -getResistence (), getResistence ());
	}

	public void addValue (float d) {
		updateValue (d);
		valueText.GetComponent<Animator> ().Play (d > 0 ? "Good" : (d < 0 ? "Bad" : "Idle"));
		valueText.text = (value > 0 ? "+" : string.Empty)+value.ToString ("0.0");
	}

	public void updateSubResistance () {
		minText.text = "-"+Mathf.FloorToInt (getResistence ()).ToString ();
		maxText.text = "+"+Mathf.FloorToInt (getResistence ()).ToString ();
		
		// Moves the value one unit inside a limit it has reached or crossed, so win or lose are
		// not true at once. With L 12 and value 20, the value becomes 11.
		if (value <= -getResistence ()) {
			value = -getResistence () + 1;
		}
			
		if (value >= getResistence ()) {
			value = getResistence () - 1;
		}
		
		valueText.text = (value > 0 ? "+" : string.Empty) + value.ToString ("0.0");
	}
	
	public void start (float resistance, float pullForce) {
		this.pullForce = pullForce;
		this.resistance = resistance;
		
		lastValue = 0;
		value = 0;
		subResistance = 1;
		end = false;
		
		RectTransform r = GetComponent<RectTransform> ();
		if (startBarSize == Vector2.zero) startBarSize = r.sizeDelta;
		r.sizeDelta = startBarSize;
		valueView.transform.localPosition = new Vector3 (0, valueView.transform.localPosition.y, valueView.transform.localPosition.z);
		valueText.text = value.ToString ("0.0");
		valueText.GetComponent<Animator> ().SetFloat ("Speed", 0);
		updateSubResistance ();
		play ();
	}
	
	/// <summary>
	/// The 0.1 margin means that with L 10, lose is true from -9.9 and win from 9.9.
	/// </summary>
	public bool lose () {
		return value <= -getResistence () + 0.1f;
	}
	
	public bool win () {
		return value >= getResistence () - 0.1f;
	}
}
