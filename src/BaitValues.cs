/*
 * Holds inspector-set bait data: a duration, a type and a boost that defaults to 100.
 */
using UnityEngine;
using Extensions;

public class BaitValues : MonoBehaviour {

	public float duration;
	public int type;
	public int boost = 100;

	void Start () {
	}
}
