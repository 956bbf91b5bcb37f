/*
 * Inspector settings for placing and rotating items: sounds, drag tints (white, green, red by
 * default), object tints (white, blue) and a 0.5 default alpha for other objects.
 */
using UnityEngine;
using Extensions;

public class ManagerValues : MonoBehaviour {

	public AudioSource placeSound;
	public AudioSource rotateSound;
	public Color itemDragNormalColor = Color.white;
	public Color itemDragValidColor = Color.green;
	public Color itemDragInvalidColor = Color.red;
	public Color objectNormalColor = Color.white;
	public Color objectSelectColor = Color.blue;
	public float othersObjectsAlpha = 0.5f;

	void Start () {
	}
	
	void Update () {

	}
}
