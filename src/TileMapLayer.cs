/*
 * Keeps the TileObjects placed on one map layer, plus a per-tile grid of the object covering each
 * cell. Every successful place, move, rotate or remove ends in updateMap. updateMap rebuilds the
 * grid from the object list, destroys objects that lose a cell to a lower priority number, and
 * recomputes draw order. validObject judges a placement against grid bounds, the groundSpaces
 * layers and current occupants. Move and rotate take the object out of the list first, so it never
 * blocks itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileOrder {
	public TileObject o;
	public int order;
}

public class TileMapLayer : MapLayer {

	public MapLayer[] groundSpaces;

	List<TileObject> objects = new List<TileObject>();
	List<TileObject> toRemove = new List<TileObject>();
	/// <summary>
	/// Lowest priority number claiming each cell, rebuilt by updateMap; 99 marks an unclaimed cell.
	/// </summary>
	int[,] priority;

	/// <summary>
	/// Both grids are sized from tileMap, so its lines and cols must be set before this layer
	/// wakes.
	/// </summary>
	void Awake () {
		map = new TileObject[tileMap.lines, tileMap.cols];
		priority = new int[tileMap.lines, tileMap.cols];
		updateMap();
	}

	/// <summary>
	/// Lower priority numbers win a cell. One pass records the minimum per cell, and the next marks
	/// every object claiming a cell above that minimum. Example: objects of priority 1 and 2
	/// sharing a cell leave 1, so the 2 is removed and its GameObject destroyed. Equal priorities
	/// do not conflict, and the later object in the list takes the cell in map.
	/// </summary>
	void updateMap () {
		toRemove.Clear();

		// Reset map
		for (int i = 0; i < tileMap.lines; i++) {
			for (int j = 0; j < tileMap.cols; j++) {
				map[i, j] = null;
				priority[i, j] = 99;
			}
		}

		// Priority
		for (int o = 0; o < objects.Count; o++) {
			for (int i = objects[o].i; i < objects[o].i + objects[o].lines; i++) {
				for (int j = objects[o].j; j < objects[o].j + objects[o].cols; j++) {
					if (objects[o].getSpace(i - objects[o].i, j - objects[o].j)) {
						priority[i, j] = Mathf.Min(priority[i, j], objects[o].priority);
					}
				}
			}
		}

		// Check conflict and remove lower priority
		for (int o = 0; o < objects.Count; o++) {
			for (int i = objects[o].i; i < objects[o].i + objects[o].lines; i++) {
				for (int j = objects[o].j; j < objects[o].j + objects[o].cols; j++) {
					if (objects[o].getSpace(i - objects[o].i, j - objects[o].j) && objects[o].priority > priority[i, j]) {
						toRemove.Add(objects[o]);
					}
				}
			}
		}

		// Remove objects
		for (int j = 0; j < toRemove.Count; j++) {
			objects.Remove(toRemove[j]);
			Destroy(toRemove[j].gameObject);
		}

		// Create map
		for (int o = 0; o < objects.Count; o++) {
			for (int i = objects[o].i; i < objects[o].i + objects[o].lines; i++) {
				for (int j = objects[o].j; j < objects[o].j + objects[o].cols; j++) {
					if (objects[o].getSpace(i - objects[o].i, j - objects[o].j)) {
						map[i, j] = objects[o];
					}
				}
			}
		}

		// Draw order reads the rebuilt map through getObject, so it must run after it.
		updateDrawOrder();
	}

	/// <summary>
	/// Assigns sorting slots one object per pass. Each pass takes the first unordered object whose
	/// neighbour tiles, at larger i and smaller j for each step h up to its height, hold only
	/// itself or already ordered objects. That object gets the next drawQueue value. Ordered
	/// objects are marked by their anchor tile (i,j). n objects need at least n passes, so
	/// loopLimit caps the loop near 1000 passes and prints when it runs out.
	/// </summary>
	void updateDrawOrder () {
		bool[,] ready = new bool[tileMap.lines, tileMap.cols];
		int drawQueue = 0;

		int loopLimit = 0;

		do {
			// If there is a valid object, draw him
			for (int o = 0; o < objects.Count; o++) {

				if (ready[objects[o].i, objects[o].j]) {
					continue;
				}

				bool wait = false;

				for (int i = objects[o].i; i < objects[o].i + objects[o].lines && !wait; i++) {
					for (int j = objects[o].j; j < objects[o].j + objects[o].cols; j++) {
						if (objects[o].getSpace(i - objects[o].i, j - objects[o].j)) {
							// Verifica espaço abaixo
							for (int h = 0; h < objects[o].height + 1; h++) {
								
								TileObject top1 = getObject(i + h + 1, j - h);
								if (top1 != null && top1 != objects[o] && !ready[top1.i, top1.j]) {
									wait = true;
									break;
								}

								TileObject top2 = getObject(i + h + 1, j - h - 1);
								if (top2 != null && top2 != objects[o] && !ready[top2.i, top2.j]) {
									wait = true;
									break;
								}

								TileObject top3 = getObject(i + h, j - h - 1);
								if (top3 != null && top3 != objects[o] && !ready[top3.i, top3.j]) {
									wait = true;
									break;
								}
							}
							if (wait) {
								break;
							}
						}
					}
				}

				if (!wait) {
					ready[objects[o].i, objects[o].j] = true;
					// Earlier objects get a lower drawQueue and so a lower sortingOrder, drawing
					// behind those that waited for them. The break restarts the scan from the list
					// start.
					objects[o].setDrawOrder(SortingLayer.NameToID(spriteLayer), layerOffset, drawQueue++);
					break;
				}
			}

			if (drawQueue >= objects.Count) {
				break;
			}

		} while (loopLimit++ < 999);


		if (loopLimit >= 999) { 
			print("draw order problem");
		}
	}

	/// <summary>
	/// Checks each cell the rotated footprint covers. The cell must be on the grid. Every assigned
	/// groundSpaces layer except the one at index groundType must have something there. Any
	/// occupant must have a larger priority number. A lower-numbered object may therefore be placed
	/// over an existing one, and the next updateMap destroys that one.
	/// </summary>
	public override bool validObject (TileObject o, int i, int j, int rotation) {
		for (int m = i; m < i + o.lines; m++) {
			for (int n = j; n < j + o.cols; n++) {

				if (o.getSpace(m - i, n - j, rotation)) {

					if (m < 0 || m >= tileMap.lines || n < 0 || n >= tileMap.cols) {
						return false;
					}

					for (int l = 0; l < groundSpaces.Length; l++) {
						if (l != o.groundType && groundSpaces[l] != null && groundSpaces[l].map[m, n] == null) {
							return false;
						}
					}

					if (map[m, n] != null && o.priority >= map[m, n].priority) {
						return false;
					}

				}
			}
		}
		return true;
	}

	public override bool validObject (TileObject o) {
		return validObject(o, o.i, o.j, o.rotation);
	}

	/// <summary>
	/// Bounds-only form of validObject: ground layers and occupants are ignored.
	/// </summary>
	public override bool objectInside (TileObject o, int i, int j, int rotation) {
		for (int m = i; m < i + o.lines; m++) {
			for (int n = j; n < j + o.cols; n++) {
				if (o.getSpace(m - i, n - j, rotation)) {

					if (m < 0 || m >= tileMap.lines || n < 0 || n >= tileMap.cols) {
						return false;
					}
				}
			}
		}
		return true;
	}

	public override bool objectInside (TileObject o) {
		return objectInside(o, o.i, o.j, o.rotation);
	}

	/// <summary>
	/// Returns the live list, so changes made through it bypass updateMap.
	/// </summary>
	public override List<TileObject> getObjects () {
		return objects;
	}

	public override void removeObject (TileObject o) {
		if (o == null)
			return;

		// Clearing o.map detaches the object; its GameObject is not destroyed here.
		objects.Remove(o);
		o.map = null;
		updateMap();
	}

	/// <summary>
	/// Null or invalid objects are ignored without notice. On success o is reparented under this
	/// layer, activated and given its material, then setObject positions it and rebuilds the map.
	/// </summary>
	public override void placeObject (TileObject o, int i, int j, int r) {
		if (o == null || !validObject(o, i, j, r)) {
			return;
		}
		objects.Add(o);
		o.map = this;
		o.transform.SetParent(gameObject.transform);
		o.gameObject.SetActive(true);
		o.updateMaterial();
		setObject(o, i, j, r);
	}

	public override void moveObject (TileObject o, int i, int j) {
		if (o == null)
			return;

		// Removing o first keeps its own cells from counting as occupied. On failure it is put
		// back and the map rebuilt unchanged.
		objects.Remove(o);
		updateMap();
		if (!validObject(o, i, j, o.rotation)) {
			objects.Add(o);
			updateMap();
			return;
		}
		objects.Add(o);
		setObject(o, i, j, o.rotation);
	}

	void setObject (TileObject o, int i, int j, int r) {
		o.i = i;
		o.j = j;
		o.rotation = r;
		o.transform.position = o.tileToWorld (i, j) + (o.centerOrigin ? (Vector3) (TileSize.width * o.cols * 0.5f + TileSize.height * o.lines * 0.5f) : Vector3.zero);
		o.updateSprite();
		updateMap();
	}

	public override void rotateObject (TileObject o) {
		if (o == null)
			return;

		objects.Remove(o);
		updateMap();
		// Steps through rotations until one fits. After rotations.Length steps it is back at the
		// starting rotation, which ends the loop if that still fits.
		do {
			o.rotate();
		} while (!validObject(o));
		objects.Add(o);
		updateMap();
	}
}
