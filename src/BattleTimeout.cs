/*
 * Counts a battle timer down in unscaled time and shows the whole seconds left. The count pauses
 * on stop or while the tutorial step has stopBattle set. The text animator starts at speed 0 and
 * speeds up below 10 and 5 seconds. timeout reports expiry once t reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleTimeout : MonoBehaviour {
	public Text timeText;
	
	private float t;
	private float lastT;

	private bool stoped = false;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		Step step = TutorialManager.getStep ();
		
		if (!stoped) {
			if (step == null || !step.stopBattle) {
				t -= Time.unscaledDeltaTime;
				
				// The text refreshes only after t has moved more than a second away from lastT.
				// start sets lastT to 0, so the first frame refreshes, and after that about once a
				// second.
				if (Mathf.Abs (t - lastT) > 1) {
					// Adding 1 before flooring shows the second being counted down, so 4.3 shows
					// "5".
					timeText.text = Mathf.FloorToInt (t+1).ToString ();
					lastT = t;
				}
				
				if (t < 10) timeText.GetComponent<Animator> ().speed = 0.5f;
				if (t < 5) timeText.GetComponent<Animator> ().speed = 1f;
			}
		}
	}

	public bool timeout () {
		return t <= 0;
	}

	public void start (float timeout) {
		t = timeout;
		lastT = 0;
		timeText.text = Mathf.FloorToInt (t+1).ToString ();
		timeText.GetComponent<Animator> ().speed = 0;
		play ();
	}
	
	public void play () {
		stoped = false;
	}

	public void stop () {
		stoped = true;
	}
}
