/*
 * Sorts the monsters of this map's section, plus all legendary ones, into water and ground pools
 * for day and night, and serves a pool by tile: a tile the water layer accepts gets the water
 * pool. selectMonster draws one name weighted by each monster's probability, adding the active
 * bait's boost to monsters of the bait's target rarity. instance is set in OnEnable, and the pools
 * are built in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterMap : MonoBehaviour
{
	public MonsterSection section;
	public SimpleMapLayer waterMap;

	List<string> waterMonstersDay;
	List<string> waterMonstersNight;
	List<string> groundMonstersDay;
	List<string> groundMonstersNight;

	static MonsterMap instance;
	void Start() {
		waterMonstersDay = new List<string>();
		waterMonstersNight = new List<string>();
		groundMonstersDay = new List<string>();
		groundMonstersNight = new List<string>();

		foreach (MonsterValues attr in MonsterAttrs.attrs.monstersAttrs) {
			// Monsters of the Legend section join every map's pools, and a monster flagged for
			// both day and night goes into both lists.
			if(attr.section == section || attr.section == MonsterSection.Legend) {
				if(attr.aquatic) {
					if(attr.day) {
						waterMonstersDay.Add(attr.name);
					}
					if(attr.night) {
						waterMonstersNight.Add(attr.name);
					}
				} else {
					if(attr.day) {
						groundMonstersDay.Add(attr.name);
					}
					if(attr.night) {
						groundMonstersNight.Add(attr.name);
					}
				}

			}
		}
	}

	public static List<string> getMonsters(int i, int j) {
		if(!TimeSystem.isNight()) {
			// Without a water layer every tile counts as ground.
			if(instance.waterMap != null && instance.waterMap.canPlace(i, j)) {
				return instance.waterMonstersDay;
			}

			return instance.groundMonstersDay;

		} else {
			if(instance.waterMap != null && instance.waterMap.canPlace(i, j)) {
				return instance.waterMonstersNight;
			}

			return instance.groundMonstersNight;
		}
	}

	public static string selectMonster(int i, int j) {
		List<string> monsters = getMonsters(i, j);
		if (monsters.Count == 0) {
			return string.Empty;
		}

		// Without bait, rarity stays -1 and boost stays 0, so the weights are the plain
		// probabilities; bait type t targets rarity t + 2.
		int rarity = -1;
		int boost = 0;
		if(BaitManager.inUse() != null) {
			rarity = BaitManager.inUse().type + 2;
			boost = BaitManager.inUse().boost;
		}
		int sum = 0;

		foreach (string m in monsters) {
			if(MonsterAttrs.get(m).rarity == rarity) {
				sum += MonsterAttrs.getProb(m) + boost;
			} else {
				sum += MonsterAttrs.getProb(m);
			}
		}

		// Example: weights 5, 3 and 2 give sum 10. With r = 6, the first is skipped because 6 >= 5
		// and r becomes 1, then the second is returned because 1 < 3.
		int r = Random.Range(0, sum);

		foreach (string m in monsters) {
			int c = 0;
			if(MonsterAttrs.get(m).rarity == rarity) {
				c = MonsterAttrs.getProb(m) + boost;
			} else {
				c = MonsterAttrs.getProb(m);
			}
			if(r < c) {
				return m;
			}
			r -= c;
		}

		// This fallback is reached when the walk picks nothing, such as when all weights are zero.
		return monsters[monsters.Count - 1];
	}

	void OnEnable() {
		instance = this;
	}

	void Update () {
	}
}
