/*
 * Builds item records on demand from prefabs under Resources and tracks how many of each item is
 * owned. get builds an ItemAttrs from the prefab's ItemValues on first request and caches it by
 * name. Every call then runs loadItem, which rereads the count from SecurePrefs after the prefs
 * mode changes. add checks canAdd before it changes counts and awards stars, and save writes each
 * cached count under the key loadItem reads.
 */
using System.Linq;
using System.Collections.Generic;
using Extensions;
using UnityEngine;

public class ItemAttrs {
	public string name;
	public GameObject o;
	public int layer;
	public Sprite spriteUI;
	public Sprite sprite;
	public int[] rankLimit;
	public int count;
	public int globalCount;
	public bool specialMoney;
	public int value;
	public string showName;
	public string desc;
	public int minRank;
	public int stars;
	public int orderOffset;
	public ItemType type;
	/// <summary>
	/// Mode the counts were last read in: -1 until the first read, then 1 for normal mode and 0
	/// otherwise.
	/// </summary>
	public int dataMode = -1;

	/// <summary>
	/// With no rank limit, the owned count must stay within 0..99. With a limit, globalCount is
	/// checked against the entry for the current rank. For example, a limit of 3 with globalCount 2
	/// allows i=1 but not i=2. A negative i removes items down to zero.
	/// </summary>
	public bool canAdd(int i){
		if(rankLimit == null || rankLimit.Length == 0){
			return count+i <= 99 && count+i>=0;
		}
		int limit = rankLimit[Stars.instance.rank];
		return globalCount+i <= limit && globalCount+i>=0;
	}

	public bool add(int i){
		if(canAdd(i)){
			count+=i;
			globalCount+=i;
			Stars.instance.addStars(stars, name);
			return true;
		}
		return false;
	}
}

public class ItemsAttrs : SaveLoad {
	static Dictionary<string,ItemAttrs> itemsHash = new Dictionary<string,ItemAttrs>();
	private bool loaded;
	public static ItemsAttrs attrs;
	static int dataMode = -1;
	static Dictionary<string, int> itemCount;
	
	public static ItemAttrs get(string name){
		if(string.IsNullOrEmpty(name)){
			return null;
		}
		if(!itemsHash.ContainsKey(name)){
			// With no matching prefab, the EmptyTile prefab is used. The cache key stays the
			// untrimmed name.
			var o = Resources.Load("Objects/Objects/"+name.Trim()) as GameObject;
			if(o==null){
				o = Resources.Load("Objects/Objects/EmptyTile") as GameObject;
			}
			var attr = new ItemAttrs();
			var values = o.GetComponent<ItemValues>();
			attr.o = o;
			attr.name = name;
			attr.desc = values.desc;
			// Ordinary values are scaled by the global factor and truncated, so 250 with factor
			// 1.5 gives 375.
			attr.value = values.specialMoney ? values.value : (int)(values.value * Values.instance.itemValueFactor);
			attr.specialMoney = values.specialMoney;
			attr.showName = values.showName;
			attr.spriteUI = values.sprite;
			attr.sprite = null;
			attr.layer = values.layer;
			attr.type = values.type;
			// A zero minRank is derived from the scaled value. A value of 10000 gives
			// floor(100*0.18)-4 = 14, and small values give negative ranks.
			if(values.minRank == 0 && !values.specialMoney){
				attr.minRank = Mathf.FloorToInt(Mathf.Sqrt(attr.value)*0.18f) - 4;
			}else{
				attr.minRank = values.minRank;
			}
			attr.rankLimit = values.rankLimit;
			attr.stars = values.stars?Stars.instance.getStars(attr.specialMoney, attr.value):0;
			attr.orderOffset = values.orderOffset;
			if(attr.o.GetComponent<TileObject>()!=null){
				var renderer = attr.o.GetComponent<TileObject>().rotations[0].o.GetComponentInChildren<SpriteRenderer>(true);
				if(renderer!=null){
					attr.sprite = renderer.sprite;
				}
			}
			if(attr.spriteUI == null){
				attr.spriteUI = attr.sprite;
			}
			if(attr.spriteUI == null && attr.o.GetComponent<Dragon>()!=null){
				attr.spriteUI = attr.o.GetComponentInChildren<SpriteRenderer>().sprite;
			}
			itemsHash.Add(name, attr);
		}
		loadItem(itemsHash[name]);
		return itemsHash[name];
	}

	void Awake () {
		ItemsAttrs.attrs = this;
	}

	public static bool anyItem(string[] names){
		foreach(var n in names){
			if(get(n).count>0)return true;
		}
		return false;
	}

	/// <summary>
	/// The count is reread only when the prefs mode differs from the mode the record was read in,
	/// so a mode switch refreshes each record on its next get.
	/// </summary>
	static void loadItem(ItemAttrs i){
		var currDataMode = SecurePrefs.instance.isNormalMode()?1:0;
		if(currDataMode != i.dataMode){
			SecurePrefs.instance.disableUpload();
			i.count = Mathf.Max(0, SecurePrefs.instance.getInt("items"+i.name+".c=", 0));
			if(i.rankLimit == null || i.rankLimit.Length == 0){
				i.globalCount = i.count;
			}else{
				i.globalCount = i.count + countItems(i.name);				
			}
			SecurePrefs.instance.enableUpload();
			i.dataMode = currDataMode;
		}
	}

	/// <summary>
	/// Counts item names stored under each prefix from DataProcess, reading p.n= for the entry
	/// count and then p,i.name= for each entry. The tally is cached per mode, so two entries named
	/// Tree give Tree=2. Names that never appear give 0.
	/// </summary>
	static int countItems(string name){
		var currDataMode = SecurePrefs.instance.isNormalMode()?1:0;
		if(currDataMode != dataMode){
			itemCount = new Dictionary<string, int>();
			var preNames = DataProcess.instance.getPreNames();
			foreach(var p in preNames){
				var count = SecurePrefs.instance.getInt(p+".n=", 0);
				for (int i = 0; i < count; i++) {
					var itemName = SecurePrefs.instance.getString(p+","+i+".name=",string.Empty);
					if(itemCount.ContainsKey(itemName)){
						itemCount[itemName]++;
					}else{
						itemCount[itemName]=1;
					}
				}
			}
			dataMode = currDataMode;
		}
		if(itemCount.ContainsKey(name)){
			return itemCount[name];
		}else{
			return 0;
		}
	}

	public override void save(){
		if(!loaded)return;
		SecurePrefs.instance.disableUpload();
		foreach(var attr in itemsHash){
			// loadItem first replaces any count that was read under another prefs mode, so only
			// counts read in the current mode are written back.
			loadItem(attr.Value);
			SecurePrefs.instance.set("items"+attr.Value.name+".c=", attr.Value.count);
		}
		SecurePrefs.instance.enableUpload();
	}

	public override void load(){
		loaded = true;
	}
}
