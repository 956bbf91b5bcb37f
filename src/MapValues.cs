/*
 * Inspector-set map price and minimum rank. isLocked starts true and is not serialized.
 */
using UnityEngine;
using Extensions;

public class MapValues : MonoBehaviour {

	public int price;
	public int minRank;
	[System.NonSerialized]
	public bool isLocked = true;

	void Start () {
	}
	
	void Update () {
	}
}
