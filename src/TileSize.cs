/*
 * Derives the static tile step vectors on wake from three markers; width and height point from pw
 * and ph back to p0. TileMap reads them, so every map shares them.
 */
using UnityEngine;

public class TileSize : MonoBehaviour {

	public GameObject p0;
	public GameObject pw;
	public GameObject ph;

	public static Vector2 width;
	public static Vector2 height; 

	public void Awake () {
		Update(this);
	}

	public static void Update (TileSize t) {
		width  = -(Vector2) (t.pw.transform.position - t.p0.transform.position);
		height = -(Vector2) (t.ph.transform.position - t.p0.transform.position);
	}
}
