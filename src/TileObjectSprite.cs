/*
 * Per-renderer flags: lockMaterial blocks material and shader property changes, lockOrder keeps
 * the sorting order.
 */
using UnityEngine;

public class TileObjectSprite : MonoBehaviour {

	public bool lockMaterial;
	public bool lockOrder;

	void Start () {

	}

	void Update () {
		
	}
}
