/*
 * Holds one placeable object: footprint masks per rotation, grid position, priority and flags.
 * Display calls such as show/hide, colour, border, material, draw order and hit test are forwarded
 * to the TileObjectRotation entries. A MapLayer sets map, i, j and rotation when placing it, and
 * tileToWorld needs map set. Each frame Update follows the current Manager, asking it to create UI
 * markers or destroying them, and moves the markers to screen positions.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// space holds lines*cols occupancy flags, row by row, for one rotation and is read by getSpace.
/// </summary>
[System.Serializable]
public class ObjectRotation {
	public TileObjectRotation o;
	public bool[] space;
}

public class TileObject : MonoBehaviour {

	public new string name;

	[System.NonSerialized]
	public MapLayer map;

	public Vector3 originPos;

	public Transform[] UIPoints;

	[System.NonSerialized]
	public TileObjectUI[] UIObjects;

	// Position
	[System.NonSerialized]
	public int i, j;
	public int lines;
	public int cols;
	public int height = 1;
	/// <summary>
	/// Every entry needs its TileObjectRotation set, since hide, updateSprite and the colour
	/// methods touch all of them.
	/// </summary>
	public ObjectRotation[] rotations = new ObjectRotation[4];
	[System.NonSerialized]
	public int rotation;
	/// <summary>
	/// Lower numbers win shared cells in TileMapLayer.
	/// </summary>
	public int priority;

	public bool canSelect = true;
	public bool canMove = true;
	public bool canChangeColor = true;
	public bool canSave = true;

	public bool centerOrigin;

	public int groundType;

	public Material material;

	public TileObject original;

	Color baseColor = Color.white;
	Color color = Color.clear;
	float border;

	Manager manager;

	public void hide () {
		for (int r = 0; r < rotations.Length; r++) {
			rotations[r].o.hide();
		}
	}

	public void show () {
		rotations[rotation].o.show();
	}

	/// <summary>
	/// Compares against the last seen Manager, so UI is created or torn down only when it changes,
	/// and only for selectable objects.
	/// </summary>
	void Update () {
		if (manager != Manager.get()) {
			manager = Manager.get();
			if (canSelect) {
				if (manager != null) {
					manager.createUIObject(this);
				} else {
					destroyUI();
				}
			}
		}
		if (UIObjects != null) {
			for (int i = 0; i < UIObjects.Length; i++) {
				if (UIObjects[i] != null) {
					if (i < UIPoints.Length && UIPoints[i] != null) {
						UIObjects[i].transform.position = Camera.main.WorldToScreenPoint(UIPoints[i].transform.position);
					} else if (UIPoints.Length > 0) {
						// A marker without its own point sits at the right edge of the current
						// rotation's renderer bounds, at mid height.
						List<Renderer> sprites = rotations[rotation].o.getSprites();
						// Negative size makes min +infinity and max -infinity, so the first
						// Encapsulate takes that renderer's bounds instead of growing a box from
						// the origin.
						Bounds bounds = new Bounds(Vector3.zero, Vector3.one * float.NegativeInfinity);
						foreach (Renderer r in sprites) {
							bounds.Encapsulate(r.bounds);
						}
						UIObjects[i].transform.position = Camera.main.WorldToScreenPoint(bounds.center + bounds.extents.x*Vector3.right);
					}
				}
			}
		}
	}

	/// <summary>
	/// Flags are row-major with cols per row in every rotation; e.g. cols 3, cell (1,2) reads index
	/// 5.
	/// </summary>
	public bool getSpace (int i, int j) {
		return rotations[rotation].space[i * cols + j];
	}

	public bool getSpace (int i, int j, int r) {
		return rotations[r].space[i * cols + j];
	}

	public void updateSprite () {
		for (int r = 0; r < rotations.Length; r++) {
			rotations[r].o.hide();
		}
		rotations[rotation].o.show();
	}

	public void rotate () {
		// Wraps around; with 4 rotations, 3 goes to 0.
		rotation = (rotation + 1) % rotations.Length;
		updateSprite();
	}

	public bool canRotate () {
		return rotations.Length > 1;
	}

	/// <summary>
	/// All rotations get the same order, so the shown one is already correct after a rotate.
	/// </summary>
	public void setDrawOrder (int baseLayer, int layerOffset, int layer) {
		for (int i = 0; i < rotations.Length; i++) {
			rotations[i].o.setLayer(baseLayer, layerOffset, layer);
		}
	}

	public bool pointInside (Vector2 p) {
		return rotations[rotation].o.pointInside(p);
	}

	public void setAlpha (float a) {
		for (int r = 0; r < rotations.Length; r++) {
			rotations[r].o.setAlpha(a);
		}
	}

	public void setColor (Color c) {
		color = c;
		updateColor();
	}

	public void setBorder (float b) {
		border = b;
		updateColor();
	}

	public Color getBaseColor () {
		return baseColor;
	}

	public void setBaseColor(Color c) {
		baseColor = c;
		updateColor();
	}

	public void updateMaterial () {
		for (int r = 0; r < rotations.Length; r++) {
			rotations[r].o.setMaterial(material);
		}
	}

	/// <summary>
	/// The base colour is skipped when canChangeColor is false; the overlay colour and border
	/// always apply.
	/// </summary>
	void updateColor () {
		for (int r = 0; r < rotations.Length; r++) {
			if (canChangeColor) {
				rotations[r].o.setColor(baseColor);
			}
			rotations[r].o.setOverColor(color);
			rotations[r].o.setBorder(border);
		}
	}

	/// <summary>
	/// Subtracting originPos puts the object's local originPos point on the tile corner.
	/// </summary>
	public Vector3 tileToWorld (int i, int j) {
		return (Vector3) map.tileMap.tileToPoint(i, j) - originPos;
	}

	public Vector3 getOriginPos () {
		return transform.TransformPoint(originPos);
	}

	/// <summary>
	/// True only when every rotation reports loaded; inactive rotations count as loaded.
	/// </summary>
	public bool loaded () {
		for (int r = 0; r < rotations.Length; r++) {
			if (!rotations[r].o.loaded()) {
				return false;
			}
		}
		return true;
	}

	void OnDestroy () {
		destroyUI();
	}

	/// <summary>
	/// Only markers flagged all are destroyed along with the object.
	/// </summary>
	void destroyUI () {
		if (UIObjects != null) {
			for (int i = 0; i < UIObjects.Length; i++) {
				if (UIObjects[i] != null && UIObjects[i].all) {
					Destroy(UIObjects[i].gameObject);
				}
			}
		}
	}
}
