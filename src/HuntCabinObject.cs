/*
 * Runs a hunting trap whose bar fills over real time and which, when unloaded, pays out one
 * monster picked from those it can catch. updateSpeed collects monsters of the trap's rarity from
 * every cell under its footprint; if any exist, the bar fills at huntSpeed per minute, otherwise
 * it stays empty. Moving the trap restarts the timer and recounts its monsters, and unload
 * restarts it after a payout. t is public so HuntCabinsMap can save and restore it.
 */
using UnityEngine;
using System.Collections.Generic;

public class HuntCabinObject : MonoBehaviour {
    public TileObject o; 
    public int i;
    public int j;
    public int lines;
    public int cols;
    public float huntSpeed;
	public bool convertToMoney;
    public int capacity = 3;
    public int rarity = 1;
    public float priceFactor = 2f;

    Animator anim;
    List<string> monsters = new List<string>();
    int lastI = -1;
    int lastJ = -1;

	public System.DateTime t;
    float speed;

    // Use this for initialization
    public void Start() {
        anim = o.rotations[0].o.GetComponentInChildren<Animator>();
        updateSpeed();
        lastI = o.i;
        lastJ = o.j;
		t = System.DateTime.Now;
    }

    public void clear() {
        monsters.Clear();
    }
    public void addMonster(string monster) {
        if(MonsterAttrs.get(monster).rarity == rarity) {
            monsters.Add(monster);
        }
    }
	public void addMonsters(List<string> monsters) {
		foreach  (string m in monsters) {
			addMonster(m);
		}
	}

    // Update is called once per frame
    public void Update() {
		float f = getBarFill();
		// A changed tile position means the trap was moved, so the timer restarts and the monsters
		// are recounted for the new cells.
		if (lastI != o.i || lastJ != o.j) {
			t = System.DateTime.Now;
			updateSpeed();
		} else if (anim != null) {
			anim.SetBool("Idle", f >= 1f);
		}
        lastI = o.i;
        lastJ = o.j;
    }

    void updateSpeed() {
        clear();
        
        for(int i0 = o.i - i; i0 < o.i - i + lines; i0++) {
            for(int j0 = o.j - j; j0 < o.j - j + cols; j0++) {
                // This local list hides the field of the same name, but addMonsters appends to the
                // field. The same name is added once per matching cell, so monsters found on more
                // cells weigh more in unload.
                List<string> monsters = MonsterMap.getMonsters(i0, j0);
                if(monsters != null) {
                    addMonsters(monsters);
                }
            }
        }

        speed = 0;
		if(monsters.Count > 0) {
			// huntSpeed counts bars per minute: huntSpeed 2 gives 1/30 per second, so the bar
			// fills in 30 seconds.
			speed = huntSpeed / 60f;
		}
    }

    public bool hasMonsters() {
        return monsters.Count > 0;
    }

    public float getBarFill() {
		// Wall-clock time is used, so the bar keeps filling while the game is closed, as long as t
		// is restored on load.
		return Mathf.Min(1, (float)(System.DateTime.Now.Subtract(t)).TotalSeconds * speed);
    }

    public bool complete() {
		return getBarFill() >= 1;
    }

    public void unload() {
        float total = 0;
        foreach (string m in monsters) {
            total += MonsterAttrs.get(m).getHuntSpeed();
        }

        // Weighted pick: with hunt speeds 1 and 3, r falls in [0, 4) and selects the first monster
        // when r <= 1 and the second otherwise.
        float r = Random.Range(0, total);
        float c = 0;
        for(int i = 0; i < monsters.Count; i++) {
            c += MonsterAttrs.get(monsters[i]).getHuntSpeed();
            if (c >= r) {
				MonsterValues value = MonsterAttrs.get(monsters[i]);
				if (!convertToMoney) {
					// Returning early skips the timer reset below, so a refused add leaves the bar
					// full for a later unload.
					if (!value.add(capacity)) {
						return;
					}
					Analytics.LogEvent("Unload_trap");
					Analytics.LogEvent("Hunt", "Trap", value.startValue * capacity);
				} else {
					// Example: value 10, capacity 3 and priceFactor 2 pay 60.
					int m = Mathf.FloorToInt(value.value * capacity * priceFactor);
					// As above, a payout the money cannot take keeps the trap full.
					if(!Money.canAdd(m)) {
						return;
					}
					Money.add(m, transform);
				}
                break;
            }
        }
        
		// This point is reached after a payout or when the list is empty; the bar empties and the
		// monsters are recounted.
		t = System.DateTime.Now;
		updateSpeed();
    }
}
