/*
 * Handles pointer input on the editable map and owns the current tile selection. Dragging a
 * movable tile moves it along the tile grid, while dragging anywhere else pans the camera. A click
 * goes first to any collider in clickLayer and otherwise selects the selectable tile under the
 * pointer. setSelect ties the selection to the border highlight, the OnSelect/OnDeselect messages
 * and the visibility of the shared UI widgets. Other code reaches the enabled instance through
 * get() and places or tests objects by screen position and layer index.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Manager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
	/// <summary>
	/// Set in OnEnable and cleared in OnDisable, so get() returns null while the component is
	/// disabled.
	/// </summary>
	static Manager m;
	public ManagerValues values;

	public GameObject rotateButton;
	public GameObject colorsButton;
	public GameObject colorsMenu;

	public LayerMask clickLayer;
	public float border;
	public Vector2 offset;

	public TileObjectUI[] UIObjects;
	public RectTransform UIArea;

	/// <summary>
	/// Non-null only between OnBeginDrag and OnEndDrag when a tile was grabbed; OnDrag and
	/// OnEndDrag branch on it to choose between moving the tile and panning.
	/// </summary>
	TileObject drag;
	/// <summary>
	/// Pointer position minus the tile origin at grab time. OnDrag subtracts it so the tile keeps
	/// its grip point under the pointer instead of jumping its origin to the cursor.
	/// </summary>
	Vector2 dragOffset;

	TileObject select;
	Vector3 lastMousePos;
	/// <summary>
	/// True from drag start to drag end; OnPointerClick ignores any click that arrives while it is
	/// set.
	/// </summary>
	bool isDrag;

	public void OnBeginDrag (PointerEventData data) {
		Vector2 pos = Camera.main.ScreenToWorldPoint (data.position);

		TileObject mapTile = null;
		// Layers are tried in the order EditableLayers.get() returns them, and null or inactive
		// ones are skipped. The first movable object found wins.
		foreach (EditableLayer l in EditableLayers.get()) {
			MapLayer m = (l == null) ? null : l.GetComponent<MapLayer>();
			if (m != null && m.gameObject.activeInHierarchy && m.getObject(pos) != null && m.getObject(pos).canMove) {
				mapTile = m.getObject(pos);
				break;
			}
		}			
	
		// In view mode no tile is grabbed, so the gesture only pans the camera.
		if (mapTile != null && !MultiplayerSocial.instance.isView()) {
			setSelect (mapTile);
			drag = mapTile;
			dragOffset = pos - (Vector2)drag.getOriginPos ();
			// Every other object on the same map is faded while the drag lasts; OnEndDrag restores
			// them to alpha 1.
			foreach (TileObject o in drag.map.getObjects()){
				if (o != drag){
					o.setAlpha(values.othersObjectsAlpha);
				}
			}
			drag.SendMessage ("OnStartMove", SendMessageOptions.DontRequireReceiver);
		} else {
			MainCamera.setDrag (data.delta);
		}
		isDrag = true;
	}


	public void OnDrag (PointerEventData data) {
		if (drag != null) {
			Vector2 pos = Camera.main.ScreenToWorldPoint (data.position);
			int x, y;
			// Example: pointer at (5.3, 2.1) with dragOffset (0.3, 0.1) rounds to tile (5, 2).
			// moveObject is called on every drag event, and the map decides whether the move is
			// accepted.
			drag.map.tileMap.pointToTileRound (pos - dragOffset, out x, out y);
			drag.map.moveObject (drag, x, y);
		} else {
			MainCamera.setDrag (data.delta);
		}
	}

	public void OnEndDrag (PointerEventData data) {
		if (drag != null) {	
			foreach (TileObject o in drag.map.getObjects()){
				if (o != drag){
					o.setAlpha(1);
				}
			}
			drag.SendMessage ("OnEndMove", SendMessageOptions.DontRequireReceiver);
			drag = null;
		}
		isDrag = false;
	}

	public void OnPointerDown (PointerEventData data) {
	}

	public void OnPointerUp (PointerEventData data) {

	}

	public void OnPointerClick (PointerEventData data) {
		if (isDrag || MultiplayerSocial.instance.isView()) return;

		Vector2 pos = Camera.main.ScreenToWorldPoint (data.position);

		// A hit collider takes priority over tiles, receives OnClick up its hierarchy and leaves
		// the selection unchanged.
		Collider2D c = Physics2D.OverlapPoint (pos, clickLayer.value);

		if (c != null) {
			c.SendMessageUpwards ("OnClick", SendMessageOptions.DontRequireReceiver);
		} else {
			TileObject mapTile = null;
			foreach (EditableLayer l in EditableLayers.get()) {
				MapLayer m = (l == null) ? null : l.GetComponent<MapLayer>();
				if (m != null && m.gameObject.activeInHierarchy && m.getObject(pos) != null && m.getObject(pos).canSelect) {
					mapTile = m.getObject(pos);
					break;
				}
			}
			// Clicking where no selectable tile lies passes null, which clears the selection.
			setSelect (mapTile);
		}
	}

	void Update () {
		if (EditableLayers.isDirt ()) {
			setSelect (null);
			updateCamera ();
		}
	}

	/// <summary>
	/// Bounds.Expand grows the size by border in total, so a 10×6 map with border 2 frames 12×8
	/// before the center is shifted by offset.
	/// </summary>
	public void updateCamera () {
		TileMap t = EditableLayers.getMap ();
		if (t != null) {
			Bounds b = t.getBounds ();
			b.Expand (border);
			b.center += (Vector3)offset;
			MainCamera.set (b, true);
		}
	}

	/// <summary>
	/// Calling this with the object that is already selected runs the full deselect and then
	/// reselects it. Non-"all" widgets are shared, so their slots are cleared on the old object and
	/// copied into the new one at the same index. The colors menu is closed on every call.
	/// </summary>
	public void setSelect (TileObject o) {
		if (select != null) {
			select.setBorder (0);
			select.SendMessage ("OnDeselect", SendMessageOptions.DontRequireReceiver);

			if (select.UIObjects != null) {
				for (int i = 0; i < select.UIObjects.Length; i++) {
					if (select.UIObjects [i] != null && !select.UIObjects [i].all) {
						select.UIObjects [i] = null;
					}
				}
			}
		}
		select = o;

		if (select != null) {
			select.setBorder (1.5f);
			select.SendMessage ("OnSelect", SendMessageOptions.DontRequireReceiver);

			if (select.UIObjects != null) {
				for (int i = 0; i < select.UIObjects.Length; i++) {
					if (UIObjects [i] != null && !UIObjects [i].all) {
						select.UIObjects [i] = UIObjects [i];
					}
				}
			}
		} 

		if (select == null){
			foreach (TileObjectUI u in UIObjects) {
				if (!u.all){
				u.gameObject.SetActive(false);
				}
			}
		} else {
			foreach (TileObjectUI u in UIObjects) {
				if (!u.all){
				u.gameObject.SetActive(true);
				}
			}

			if (rotateButton != null) {
				rotateButton.SetActive (select.canRotate ());
			}
			
			if (colorsButton != null) {
				colorsButton.SetActive (select.canChangeColor);
			}
		}
		if (colorsMenu != null) {
			colorsMenu.SetActive (false);
		}
	}

	/// <summary>
	/// Fills o.UIObjects to match this.UIObjects. Each "all" entry gets its own copy, parented
	/// under UIArea and bound to o. Shared entries are filled in only when o is the current
	/// selection.
	/// </summary>
	public void createUIObject (TileObject o) {
		o.UIObjects = new TileObjectUI[UIObjects.Length];
		for (int i = 0; i < UIObjects.Length; i++) {
			TileObjectUI u = UIObjects[i];
			if (u.all){
				GameObject g = Instantiate (u.gameObject);
				g.transform.SetParent (UIArea.transform, false);
				g.transform.localScale = Vector3.one;
				g.transform.localRotation = Quaternion.identity;
				g.SetActive (true);
				g.GetComponent<TileObjectUI> ().o = o;
				o.UIObjects [i] = g.GetComponent<TileObjectUI> ();
			} else if (select == o){
				o.UIObjects[i] = u;
				u.gameObject.SetActive(true);
			}
		}
	}

	public TileObject getSelect(){
		return select;
	}

	public void rotateSelect () {
		if (select != null) {
			select.map.rotateObject (select);
			values.rotateSound.Play ();
		}
	}

	/// <summary>
	/// The item count is returned by name before the object leaves the map. Unity's Destroy takes
	/// effect at the end of the frame, so setSelect(null) can still deselect it.
	/// </summary>
	public void removeSelect () {
		if (select != null) {
			ItemsAttrs.get(select.name).count++;
			select.map.removeObject (select);
			Destroy (select.gameObject);
			setSelect (null);
		}
	}

	public void showColors () {
		colorsMenu.SetActive (!colorsMenu.activeSelf);
	}

	public void colorSelect (Color c) {
		if (select != null) {
			select.setBaseColor (c);
			colorsMenu.SetActive (false);
		}
	}

	/// <summary>
	/// Packed 0xRRGGBB; for example 0xFF8000 gives (1, about 0.502, 0).
	/// </summary>
	public void colorSelect (int rgb) {
		colorSelect (new Color ((rgb>>16&0xFF)/255f,
		                        (rgb>>8&0xFF)/255f,
		                        (rgb>>0&0xFF)/255f));
	}

	/// <summary>
	/// Reads three 3-character fields at offsets 0, 4 and 8 and passes them to Color unchanged. For
	/// example, "1.0,0.5,0.0" gives (1, 0.5, 0); the string needs at least 11 characters.
	/// </summary>
	public void colorSelect (string rgb) {
		colorSelect (new Color (float.Parse (rgb.Substring (0,3)),
		                        float.Parse (rgb.Substring (4,3)),
		                        float.Parse (rgb.Substring (8,3))));
	}

	/// <summary>
	/// pos is a screen position and l indexes EditableLayers.get(). A copy of o is placed and
	/// selected, and o itself stays a template. The method returns false and changes nothing when
	/// the map rejects the tile.
	/// </summary>
	public bool place (TileObject o, Vector3 pos, int l) {
		MapLayer m = EditableLayers.get () [l].GetComponent<MapLayer> ();
		int x, y;
		m.tileMap.pointToTileRound (Camera.main.ScreenToWorldPoint (pos), out x, out y);
		
		if (m.validObject (o, x, y)) {
			TileObject placed = Instantiate (o.gameObject).GetComponent<TileObject> ();
			m.placeObject (placed, x, y);
			placed.setBorder (0);
			setSelect (placed);
			if (values.placeSound != null) {
				values.placeSound.Play ();
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Uses the same screen-to-tile conversion as place, with no side effects.
	/// </summary>
	public bool validObject (TileObject o, Vector3 pos, int l) {
		MapLayer m = EditableLayers.get () [l].GetComponent<MapLayer> ();
		int x, y;
		m.tileMap.pointToTileRound (Camera.main.ScreenToWorldPoint (pos), out x, out y);
		
		return m.validObject (o, x, y);
	}

	public bool objectInside (TileObject o, Vector3 pos, int l) {
		MapLayer m = EditableLayers.get () [l].GetComponent<MapLayer> ();
		int x, y;
		m.tileMap.pointToTileRound (Camera.main.ScreenToWorldPoint (pos), out x, out y);

		return m.objectInside (o, x, y);
	}

	void OnEnable () {
		m = this;
	}

	void OnDisable () {
		// Clearing the selection first resets its border and hides the shared widgets before the
		// instance is dropped.
		setSelect (null);
		m = null;
	}

	public static Manager get () {
		return m;
	}
}
