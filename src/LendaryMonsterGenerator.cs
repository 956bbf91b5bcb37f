/*
 * Once every 60 seconds, rolls prob and, on success, places a random legendary monster on a tile
 * of the camera's visible area that the objects layer accepts. Start builds a day pool and a night
 * pool from the shared list plus the day-only or night-only list, and the time of day picks the
 * pool. A bait of type 3 shortens the wait to ten seconds and makes the spawn certain.
 */
using UnityEngine;
using System.Collections.Generic;

public class LendaryMonsterGenerator : MonoBehaviour {
    public TileObject[] lendaries;
    public TileObject[] onlyDaylendaries;
    public TileObject[] onlyNightlendaries;
    public TileMapLayer objects;

    public float prob;

    List<TileObject> dayLendaries;
    List<TileObject> nightLendaries;

    float time = 0;

    // Use this for initialization
    void Start()
    {
        dayLendaries = new List<TileObject>();
        dayLendaries.AddRange(lendaries);
        dayLendaries.AddRange(onlyDaylendaries);

        nightLendaries = new List<TileObject>();
        nightLendaries.AddRange(lendaries);
        nightLendaries.AddRange(onlyNightlendaries);
    }

    // Update is called once per frame
    void Update() {
        time += Time.deltaTime;

        float maxTime = 60;
        // The local prob hides the field, so the bait override lasts only for this frame.
        float prob = this.prob;
        if(BaitManager.inUse() != null && BaitManager.inUse().type == 3) {
			maxTime = 10;
			prob = 1;
		}

        if (time > maxTime) {
            if(Random.value < prob) {
                TileObject lendary = getRandomLendary();

                int tries = 0;
                Bounds bounds = MainCamera.getVisibleArea();
                Vector2 target = bounds.center;
                int i, j;
                do {
                    // Random point in the visible bounds: min plus a random fraction of the width
                    // and of the height.
                    target = (Vector2)bounds.min + bounds.size.x * Vector2.right * Random.value + bounds.size.y * Vector2.up * Random.value;
                    objects.tileMap.pointToTile(target, out i, out j);
                }
                while (!objects.validObject(lendary, i, j, 0) && tries++ < 100);
                // tries grows only on invalid picks, so this needs a valid tile within the first
                // 25 picks; a valid tile found later is dropped.
                if (tries < 25 && objects.validObject(lendary, i, j, 0))
                {
                    TileObject o = Instantiate(lendary).GetComponent<TileObject>();
                    objects.placeObject(o, i, j, 0);
                }
            }

            // The timer resets whether or not anything spawned, so there is at most one roll per
            // period.
            time = 0;
        }
    }

    TileObject getRandomLendary() {
        if(TimeSystem.isNight()) {
            return nightLendaries[Random.Range(0, nightLendaries.Count)];
        } else {
            return dayLendaries[Random.Range(0, dayLendaries.Count)];
        }
    }
}
