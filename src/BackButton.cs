using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On a screen's back button: the Back key presses the button enabled last.
/// </summary>
public class BackButton : MonoBehaviour {
	static List<BackButton> buttons = new List<BackButton>();

	void OnEnable () {
		buttons.Add (this);
	}

	void OnDisable () {
		buttons.Remove (this);
	}

	public static bool isBack () {
		return buttons.Count > 0;
	}

	public static void back () {
		buttons [buttons.Count - 1].GetComponent<Button> ().onClick.Invoke ();
	}
}
