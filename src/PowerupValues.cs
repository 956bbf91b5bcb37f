/*
 * Inspector-set component that holds only a powerup type number.
 */
using UnityEngine;
using Extensions;

public class PowerupValues : MonoBehaviour {

	public int type;

	void Start () {
	}
	
	void Update () {
	}
}
