/*
 * Inspector-set castle data. The availability flag and star count are not serialized; CastleAttrs
 * fills them at runtime.
 */
using Extensions;
using UnityEngine;

public class CastleValues : MonoBehaviour {

	public string name;
	public int id;
	public Sprite sprite;
	public bool isSpecial;
	public int value;

	public int floors;
	public int capacity;
	public int minRank;

	public string showName;
	[System.NonSerialized]
	public bool avalible;
	[System.NonSerialized]
	public int stars;
	public Vector2 originOffset;
	public bool noStars;
}
