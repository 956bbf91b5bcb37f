/*
 * Inspector-set monster data, plus runtime fields that MonsterAttrs fills in. Both add overloads
 * refuse to go past the current castle's capacity and show a limit message instead. On success
 * they mark the monster known and raise collected, a running total shared by all monsters.
 */
using System.Linq;
using Extensions;
using UnityEngine;

public class MonsterValues : MonoBehaviour {

	public string name;
	public string showName;
	public int id;
	public Sprite sprite;
	public bool day = true;
	public float minSize = 0.5f;
	public float maxSize = 1;
	public int rarity;
	public bool night;
	public bool fixedPrice;
	public int startValue;
	public MonsterSection section;
	public bool aquatic;
	[System.NonSerialized]
	public int minNumber = 1;
	[System.NonSerialized]
	public int maxNumber = 2;
	[System.NonSerialized]
	public int resistance;
	[System.NonSerialized]
	public float pullForce;
	[System.NonSerialized]
	public float timeout;
	[System.NonSerialized]
	public int stars;
	[System.NonSerialized]
	public int value;
	[System.NonSerialized]
	public int quantity;
	[System.NonSerialized]
	public float sizeRecord;
	[System.NonSerialized]
	public bool know;
	[System.NonSerialized]
	public static int collected;
	public TileObject tile;

	/// <summary>
	/// Rarity 1 gives 0.99 and rarity 5 gives 0.95.
	/// </summary>
	public float getHuntSpeed(){
		return (100-rarity)/100f;
	}

	public void add(float s){
		if(quantity>=Globals.castles.getAttrs().capacity){
			MsgManager.show(TextLang.get("monster_limit"), true);
			return;
		}
		this.know = true;
		quantity++;
		collected++;
		// Keeps the largest size caught so far.
		sizeRecord = Mathf.Max(s, sizeRecord);
	}

	/// <summary>
	/// All n are accepted or none are, and the size record is not touched.
	/// </summary>
	public bool add(int n){
		if(quantity+n>Globals.castles.getAttrs().capacity){
			MsgManager.show(TextLang.get("monster_limit"), true);
			return false;
		}
		this.know = true;
		quantity+=n;
		collected+=n;
		return true;
	}

	public void sub(int n){
		quantity = Mathf.Max(0,quantity-n);
	}
}
