/*
 * Walks the player through an ordered list of tutorial steps. Each step's text shows in a panel
 * placed over the step's rect, and every selectable control is disabled except those under the
 * step's allowed object and the tutorial's own. A mode 0 step waits for the next button; the
 * others advance once their condition holds: an object active or inactive, a castle available, an
 * item owned, or something selected. Between steps the panel stays hidden for delay seconds, and
 * the finished flag is saved and read by other code through isFinish.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One tutorial step. onlyActiveChild, when not -1, narrows onlyActive to the child at that index,
/// and waitMode chooses the condition that valid checks.
/// </summary>
[System.Serializable]
public class Step {
    public TextLang text;
	public int onlyActiveChild = -1;
	[Space]
    public GameObject waitActive;
    public GameObject waitDisable;
    public string waitCastle;
    public string waitItem;
    public int waitMode;
	[Space]
	public bool stopBattle;
	[Space]
	public GameObject arrow;
	[Space]
    public GameObject onlyActive;
	[Space]
	public RectTransform rect;
}

public class TutorialManager : SaveLoad {
    public Manager manager;
    public Step[] steps;

    public GameObject screen;
    public Text text;
    public GameObject nextButton;
    public GameObject background;
    public float delay;
    public float arrowDelay;

	List<Selectable> buttons = new List<Selectable>();
	static TutorialManager instance;
	bool finished;
	int actual;
	Vector3 startPos;
	Vector2 startSize;
	float time;
	float arrowTime;
	bool loaded;

	void Awake () {
		instance = this;
        // When the tutorial is switched off globally, the finished flag is written first, so the
        // check below leaves stored prefs alone.
        if(Globals.get().tutorialOff) {
			SecurePrefs.instance.set("Tutorial", 1);
		}
		if(SecurePrefs.instance.getInt("Tutorial", 0) != 1) {
			// An unfinished tutorial wipes all PlayerPrefs, so a new run starts without saved
			// state.
			PlayerPrefs.DeleteAll();
        }
    }

	public override void Start() {
		base.Start();
		startPos = screen.transform.position;
		RectTransform rect = screen.GetComponent<RectTransform>();
		startSize = rect.sizeDelta;
	}

	public override void Update () {
		base.Update();
		// Nothing runs while another player is being viewed in social mode.
		if(MultiplayerSocial.instance.isView()) {
			return;
		}
		// Once the tutorial is finished, any controls still disabled are re-enabled and the list
		// is emptied.
		if (finished) {
			foreach (Selectable b in buttons) {
				if (b != null) {
					b.interactable = true;
				}
			}
			buttons.Clear();
			return;
		}
		if (actual >= steps.Length) {
			finished = true;
			hide();
			return;
		}
		// Between steps the panel is hidden. After delay unscaled seconds it reappears, and the
		// controls locked for the previous step are released so the new step can lock its own.
		if (!screen.activeSelf) {
			if (!finished) {
				time += Time.unscaledDeltaTime;
				if (time > delay && actual < steps.Length) {
					screen.SetActive(true);
					arrowTime = 0;
					foreach (Selectable b in buttons) {
						if (b != null) {
							b.interactable = true;
						}
					}
					buttons.Clear();
				}
			}
			return;
		}
		Step step = steps[actual];

		text.text = step.text.get();
		arrowTime += Time.unscaledDeltaTime;
		if(arrowTime > arrowDelay && step.arrow != null && !step.arrow.activeSelf) {
			step.arrow.SetActive(true);
		}
		// Controls are locked once per step, except children of the allowed object and the
		// tutorial's own controls; the list also records what to unlock later.
		if (buttons.Count == 0) {
			Selectable[] bs = FindObjectsOfType<Selectable>();

			GameObject go = step.onlyActive;
			if(step.onlyActiveChild != -1) {
				// Example: onlyActiveChild 2 leaves usable only the controls under the third child
				// of onlyActive, which must then be set.
				go = step.onlyActive.transform.GetChild(step.onlyActiveChild).gameObject;
			}

			foreach (Selectable b in bs) {
                if ((go != null && b.gameObject.transform.IsChildOf(go.transform)) || b.GetComponentInParent<TutorialManager>() != null) {
					continue;
				}
				b.interactable = false;
				buttons.Add(b);
			}
		}

		RectTransform rect = screen.GetComponent<RectTransform>();
		if (step.rect == null) {
			// With no rect, the panel is moved far off-screen and shrunk to zero size.
			rect.anchoredPosition = Vector2.one * 9999;
			rect.sizeDelta = Vector2.zero;
		} else {
			rect.anchoredPosition = step.rect.anchoredPosition;
			rect.anchorMin = step.rect.anchorMin;
			rect.anchorMax = step.rect.anchorMax;
			rect.sizeDelta = step.rect.sizeDelta;
		}

		// Mode 0 shows the next button and background and waits; the other modes advance as soon
		// as valid reports their condition met.
		if (step.waitMode == 0) {
			nextButton.SetActive(true);
			background.SetActive(true);
		} else if (valid(step)) {
			nextStep();
		}
	}

	bool valid(Step s) {
		if (s.waitMode == 1) {
			// Mode 1 passes when waitActive is active or when waitDisable is inactive; either one
			// is enough.
			if (s.waitActive != null && s.waitActive.activeInHierarchy)  {
				return true;
			} else if (s.waitDisable != null && !s.waitDisable.activeInHierarchy) {
				return true;
			}
		} else if (s.waitMode == 2) {
			if (CastleAttrs.get(s.waitCastle).avalible) {
				return true;
			}
		} else if (s.waitMode == 3) {
			if (ItemsAttrs.get(s.waitItem).count > 0) {
				return true;
			}
		} else if (s.waitMode == 4) {
			if(manager.getSelect() != null) {
				return true;
			}
		}

		return false;
	}

	public void nextStep() {
        Step step = steps[actual];
		hide();
		
		// Advancing resets the timer, so the next step's panel appears delay seconds later.
		actual++;
		time = 0;
	}
	void hide() {
		screen.SetActive(false);
		nextButton.SetActive(false);
		background.SetActive(false);
		// Every step's arrow is turned off, not only the current step's.
		foreach (Step s in steps) {
			if(s.arrow != null && s.arrow.activeSelf) {
				s.arrow.SetActive(false);
			}
		}
	}
	public override void save() {
		// Skipped until load has run, so an early save cannot overwrite the stored flag with the
		// default false.
		if(!loaded) {
			return;
		}
		SecurePrefs.instance.set("Tutorial", finished ? 1 : 0);
	}

	public override void load() {
		finished = SecurePrefs.instance.getInt("Tutorial", 0) == 1;
		loaded = true;
	}

	public static bool isFinish() {
        // ContainerManager and DialogButton read this flag to hold back spawns and dialogs until
        // the tutorial is done.
        return instance.finished;
	}
    public static Step getStep()
    {
        // actual can reach steps.Length before finished is set.
        if(instance.finished || instance.actual >= instance.steps.Length)
        {
            return null;
        }
        return instance.steps[instance.actual];
    }

	void Yes() {
		// Marks the tutorial finished at once and skips the remaining steps.
		finished = true;
		hide();
	}
	void No() {
    }
}
