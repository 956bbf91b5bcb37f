/*
 * Each frame, lays out the active children left to right. It starts at space, leaves space after
 * each scaled width, then sets this rect's width to the running total.
 */
using UnityEngine;

public class AutoList : MonoBehaviour {

	public float space;

	void Awake () {
	}

	void Update () {
		float p = space;
		for (int i = 0; i < transform.childCount; i++) {
			GameObject o = transform.GetChild(i).gameObject;
			if (o.activeSelf) {
				RectTransform t = o.GetComponent<RectTransform>();
				t.localPosition = new Vector3(p, t.localPosition.y, t.localPosition.z);
				p += t.rect.width * t.localScale.x + space;
			}
		}
		RectTransform tr = GetComponent<RectTransform>();
		tr.sizeDelta = new Vector2(p, tr.sizeDelta.y);
	}
}
