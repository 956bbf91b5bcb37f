/*
 * Resets the ScrollRect to its leftmost horizontal position on enable, and every frame while its
 * horizontal scrollbar object is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoScroll : MonoBehaviour {

	ScrollRect s;
	void Awake () {
		s = GetComponent<ScrollRect>();
	}

	private void OnEnable () {
		s.horizontalNormalizedPosition = 0;
	}

	void Update () {
		if (s.horizontalScrollbar != null && !s.horizontalScrollbar.gameObject.activeSelf) {
			s.horizontalNormalizedPosition = 0;
		}
	}
}
