/*
 * Shows a bar by scaling the mask horizontally by factor, e.g. 0.5 for half width. The fill is
 * clipped by that mask only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarView : MonoBehaviour {
	public RectMask2D mask;
	public Image fill;

	Vector3[] bounds;

	public void Build (float factor) {
		mask.transform.localScale = new Vector3(factor, 1, 1);

	}

	private void OnEnable () {
		mask.AddClippable(fill);
	}

	private void OnDisable () {
		mask.RemoveClippable(fill);
	}
}
