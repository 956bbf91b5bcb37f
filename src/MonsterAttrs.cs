/*
 * Holds the monster list and a per-rarity settings table, saves each monster's quantity, known
 * flag and size record by array index, and answers lookup and collection queries. Awake stores the
 * instance and copies each monster's rarity row onto it, using rarity minus one as the index. get
 * loads saved data on first use and then caches monsters by name.
 */
using System.Linq;
using System.Collections.Generic;
using Extensions;
using UnityEngine;

[System.Serializable]
public class MonsterRarityAttrs {
	public int value;
	public int minNumber = 1;
	public int maxNumber = 2;
	public int resistance = 3;
	public float pullForce;
	public float timeout;
	public int stars;
	public float prob;
	public Sprite layoutSprite;
}

public class MonsterAttrs : SaveLoad {
	public MonsterValues[] monstersAttrs;
	public MonsterRarityAttrs[] monsterRarityAttrs;
	private bool loaded;
	private static Dictionary<string,MonsterValues> monstersHash;
	public static MonsterAttrs attrs;

	void Awake () {
		MonsterAttrs.attrs = this;
		foreach(var m in monstersAttrs){
			m.minNumber = monsterRarityAttrs[m.rarity-1].minNumber;
			m.maxNumber = monsterRarityAttrs[m.rarity-1].maxNumber;
			m.resistance = monsterRarityAttrs[m.rarity-1].resistance;
			m.pullForce = monsterRarityAttrs[m.rarity-1].pullForce;
			m.timeout = monsterRarityAttrs[m.rarity-1].timeout;
			m.stars = monsterRarityAttrs[m.rarity-1].stars;
		}
	}
	public override void Update(){
		base.Update();
		// Posts MonsterValues.collected as score 1 on every frame, after the base update.
		SocialController.instance.PostScore(1, MonsterValues.collected);
	}
	public static MonsterValues get(string name){
		if(string.IsNullOrEmpty(name)){
			return null;
		}
		if(!attrs.loaded){
			attrs.load();
		}
		// Built once. A duplicate name throws from Add, and an unknown name throws at the lookup.
		if(monstersHash == null){
			monstersHash = new Dictionary<string,MonsterValues>();
			foreach(var m in attrs.monstersAttrs){
				monstersHash.Add(m.name,m);
			}
		}
		return monstersHash[name];
	}
	public static float getStartValue(string name){
		return getRarity(get(name).rarity).value;
	}
	public static MonsterRarityAttrs getRarity(int i){
		return MonsterAttrs.attrs.monsterRarityAttrs[i-1];
	}
	public static MonsterRarityAttrs getRarity(string name){
		return MonsterAttrs.attrs.monsterRarityAttrs[get(name).rarity-1];
	}
	/// <summary>
	/// Rarity 5 returns its table probability unchanged. Otherwise the result is 0 when the weapon
	/// rank is below rarity-1; at higher ranks the probability is blended toward 500. For example,
	/// prob 100 with rank 3 out of 4 weapons gives r = 2/4 = 0.5 and a result of 300.
	/// </summary>
	public static int getProb(string name){
		float prob = getRarity(get(name).rarity).prob;
		if(get(name).rarity == 5)return (int)prob;
		if(Globals.weapons.get().rank < get(name).rarity-1)return 0;
		float r = (float)(Globals.weapons.get().rank-1)/(float)(Globals.weapons.weapons.Length);
		return (int)(prob*(1-r) + 500*r);
	}
	public static int countKnows(){
		int count = 0;
		foreach(var m in attrs.monstersAttrs){
			if(m.know)count++;
		}
		return count;
	}
	public static bool allKnows(){
		return MonsterAttrs.attrs.monstersAttrs.Length == countKnows();
	}
	public static bool allRarity(int i){
		foreach(var m in attrs.monstersAttrs){
			if(m.rarity == i && m.know == false){
				return false;
			}
		}
		return true;
	}
	public static bool oneOfEach(){
		foreach(var m in attrs.monstersAttrs){
			// Monsters whose rarity is at least the table length, which covers the highest rarity
			// that indexes the table, are left out of the check.
			if(m.rarity >= attrs.monsterRarityAttrs.Length)continue;
			if(m.know == false || m.quantity == 0){
				return false;
			}
		}
		return true;
	}
	public static void removeOneOfEach(){
		foreach(var m in attrs.monstersAttrs){
			if(m.rarity >= attrs.monsterRarityAttrs.Length)continue;
			// Uses the same exclusion as oneOfEach. sub clamps the quantity at zero.
			m.sub(1);
		}
	}
	/// <summary>
	/// Picks uniformly among monsters whose rarity lies in the inclusive range. An empty range
	/// makes ret[0] throw.
	/// </summary>
	public static MonsterValues getRandomMonster(int minRarity, int maxRarity){
		var ret = new List<MonsterValues>();
		foreach(var m in attrs.monstersAttrs){
			if(m.rarity >= minRarity && m.rarity <= maxRarity)
				ret.Add(m);
		}
		return ret[Random.Range(0,ret.Count)];
	}
	public override void save(){
		if(!loaded)return;
		for (int i = 0; i < monstersAttrs.Length; i++) {
			SecurePrefs.instance.set ("M" + (i) + ".q=", monstersAttrs[i].quantity);
			SecurePrefs.instance.set ("M" + (i) + ".k=", monstersAttrs[i].know?1:0);
			SecurePrefs.instance.set ("M" + (i) + ".s=", monstersAttrs[i].sizeRecord);
		}
		SecurePrefs.instance.set ("MonstersCollected", MonsterValues.collected);
	}
	public override void load(){
		// A missing key reads as quantity 0, not known, and a size record of 0.
		for (int i = 0; i < monstersAttrs.Length; i++) {
			monstersAttrs[i].quantity = SecurePrefs.instance.getInt ("M" + (i) + ".q=", 0);
			monstersAttrs[i].know = SecurePrefs.instance.getInt ("M" + (i) + ".k=", 0)==1?true:false;
			monstersAttrs[i].sizeRecord = SecurePrefs.instance.getFloat ("M" + (i) + ".s=", 0);
		}
		MonsterValues.collected = SecurePrefs.instance.getInt ("MonstersCollected", 0);
		loaded = true;
	}
}
