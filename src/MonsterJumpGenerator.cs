/*
 * After a random wait, picks a random point in the camera's visible area, asks MonsterMap for a
 * monster suited to that tile, and places the monster's tile object there, tagged with the monster
 * name for MonsterJump. Monsters without their own tile use monsterBase. The first wait is drawn
 * between 0 and maxDelay, and later ones between minDelay and maxDelay.
 */
using UnityEngine;

public class MonsterJumpGenerator : MonoBehaviour {
    public TileObject monsterBase;
    public TileMapLayer objects;

    public float minDelay;
    public float maxDelay;

	float time;
	float delay;

    // Use this for initialization
    void Start() {
		delay = Random.Range(0, maxDelay);
    }
	
	// Update is called once per frame
	void Update() {
		time += Time.deltaTime;

		if(time > delay) {
			Bounds bounds = MainCamera.getVisibleArea();
			Vector2 target = bounds.center;
			int tries = 0;
			int i, j;
			string name = string.Empty;
			TileObject tile = null;
			do {
				target = (Vector2)bounds.min + bounds.size.x * Vector2.right * Random.value + bounds.size.y * Vector2.up * Random.value;
				objects.tileMap.pointToTile(target, out i, out j);
				name = MonsterMap.selectMonster(i, j);
				if(string.IsNullOrEmpty(name)) {
					// If no monster fits a picked tile, the whole attempt ends without resetting
					// the timer, so it is tried again on the next frame.
					return;
				}
				tile = MonsterAttrs.get(name).tile;
				tile = (tile == null) ? monsterBase : tile;
			}
			while (!objects.validObject(tile, i, j, 0) && tries++ < 100);

			// A valid tile found after 25 picks is dropped, but the timer still resets below.
			if (tries < 25 && objects.validObject(tile, i, j, 0)) {
				TileObject o = Instantiate(tile.gameObject).GetComponent<TileObject>();

				objects.placeObject(o, i, j, 0);
				MonsterJump c = o.GetComponent<MonsterJump>();
				c.monsterName = name;
            }

			time = 0;
			delay = Random.Range(minDelay, maxDelay);
        }
    }
}
