/*
 * Inspector flag named all, plus a runtime TileObject link that is not serialized.
 */
using UnityEngine;
using Extensions;

public class TileObjectUI : MonoBehaviour {

	public bool all;
	[System.NonSerialized]
	public TileObject o;
}
