using UnityEngine;

/// <summary>
/// Flags for which kind of list this is; read elsewhere.
/// </summary>
public class ItemList : MonoBehaviour {
	public bool isItem;
	public bool isObject;
	public ItemType type;
	
	[Space]
	public bool isMonster;
	public MonsterSection section;
	
	[Space]
	public bool isWeapon;
	
	[Space]
	public bool isCastle;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
