using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On an overlay that the Back key closes. The overlay enabled last is closed first.
/// </summary>
public class BackHide : MonoBehaviour {
	static List<BackHide> open = new List<BackHide>();

	void OnEnable () {
		open.Add (this);
	}

	void OnDisable () {
		open.Remove (this);
	}

	public static bool isBack () {
		return open.Count > 0;
	}

	public static void back () {
		open [open.Count - 1].gameObject.SetActive (false);
	}
}
