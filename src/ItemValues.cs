/*
 * Inspector-set item data that ItemsAttrs.get copies into an ItemAttrs. When stars is true, a star
 * count is computed from the value.
 */
using UnityEngine;
using Extensions;

public class ItemValues : MonoBehaviour {
	
	public ItemType type;
	public int layer;
	public Sprite sprite;
	public bool specialMoney;
	public int value;
	public string showName;
	public string desc;
	public int minRank;
	public int[] rankLimit;
	public bool stars = true;
	public int orderOffset;

	void Start () {
	}
	
	void Update () {
		
	}
}
