/*
 * Lets the player drag an inventory item from a UI strip onto the map. On drag a copy of the icon
 * follows the pointer, and its outline is colored by whether Manager reports the drop spot as
 * inside and valid. On release, Manager.place either takes the object, which costs one unit, or
 * the copy eases back to its slot. updateSprite sizes the icon to match the object's size on
 * screen and stores originOffset, which getOriginOffset turns into the screen point used for every
 * placement test.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class DragDropObject : BaseItem, IBeginDragHandler, IDragHandler, IEndDragHandler {

	public Manager m;
	public bool scale = true;
	public Text countText;
	public Image baseImage;
	public GameObject controlBase;

	public Image controlImage;
	private Vector3[] corners = new Vector3[4];
	private Material material;

	private int lastCount = -1;
	private Vector2 originOffset, dragOffset;
	private Vector3 toPos;
	private Bounds b;

	private bool returning;
	private bool loaded;
	private Sprite lastSprite;

	private float borderSize;
	private float bz;

	void Update(){
		ItemAttrs a = ItemsAttrs.get (name);
		int count = a.count;
		if(count != lastCount){
			countText.text = "x" + count;
			lastCount = count;
		}

		if(baseImage.sprite != lastSprite){
			updateSprite ();
			lastSprite = baseImage.sprite;
		}
	}

	void updateSprite(){
		if (baseImage.sprite == null || baseImage.sprite == ImageDynamicLoad.loadingSprite) {
			return;
		}
		ItemAttrs a = ItemsAttrs.get (name);

		// Matches the icon to the sprite's height on screen. Example: a 200×100 px sprite at 100
		// ppu is 2×1 units; with orthographic size 5 the view shows 10 units, so the fractions are
		// 0.2 and 0.1. On a 1920×1080 canvas the scales are 1.92 and 1.08; the smaller one wins,
		// giving 216×108.
		if (scale) {
			Vector2 spriteSize = baseImage.sprite.rect.size / baseImage.sprite.pixelsPerUnit;
			float zView = Camera.main.orthographicSize * 2;
			Vector2 screenSize = spriteSize / zView;

			Canvas canvas = GetComponentInParent<Canvas>();
			Vector2 canvasSize = canvas.GetComponent<RectTransform>().sizeDelta;


			float scale = Mathf.Min(canvasSize.x * screenSize.x / baseImage.sprite.rect.size.x, canvasSize.y * screenSize.y / baseImage.sprite.rect.size.y);
			baseImage.rectTransform.sizeDelta = baseImage.sprite.rect.size * scale;
		}

		RectTransform r = GetComponent<RectTransform> ();
		// The root width is the icon plus the count text. The icon is centered in its half and the
		// text starts at the icon's right edge.
		r.sizeDelta = new Vector2 (baseImage.rectTransform.sizeDelta.x + countText.rectTransform.sizeDelta.x, r.sizeDelta.y);
		baseImage.rectTransform.localPosition = new Vector3(baseImage.rectTransform.sizeDelta.x * 0.5f, baseImage.rectTransform.localPosition.y, 0);
		countText.rectTransform.localPosition = new Vector3(baseImage.rectTransform.sizeDelta.x, countText.rectTransform.localPosition.y, 0);

		// Distance in sprite pixels from the rendered sprite to the tile object's origin, plus the
		// pivot's offset from the sprite center. It is divided by the sprite size so it stays
		// valid when the icon is rescaled.
		TileObject to = a.o.GetComponent<TileObject>();
		Vector2 offset = Vector2.zero;
		offset = (Vector2)(to.getOriginPos() - to.rotations[0].o.GetComponentInChildren<SpriteRenderer>().transform.position) * baseImage.sprite.pixelsPerUnit;
		Vector2 dif = baseImage.sprite.pivot - baseImage.sprite.rect.size * 0.5f;
		originOffset = new Vector2((dif.x + offset.x)/ baseImage.sprite.rect.width, (dif.y + offset.y) / baseImage.sprite.rect.height);
	}

	void FixedUpdate () {
		if (returning) {
			// Moves a third of the remaining distance each step, so a gap of 90 becomes 60, then
			// 40, until it is under 1 unit and the slot is shown again.
			controlImage.transform.position += (toPos - controlImage.transform.position) / 3f;
			
			if (Vector3.Distance (baseImage.transform.position, controlImage.transform.position) < 1) {
				baseImage.enabled = true;
				countText.enabled = true;
				Destroy (controlImage.gameObject);
				returning = false;
			}
			borderSize = 0;
		}
		if(material != null){
			// The outline width eases a tenth of the way toward its target each step.
			bz += (borderSize - bz) / 10f;
			material.SetFloat("_BorderSize", bz);
		}
	}

	public override bool visible () {
		int count = ItemsAttrs.get (name).count;
		return count > 0;
	}

	public override int getOrder () {
		ItemAttrs a = ItemsAttrs.get (name);
		if(a.specialMoney){
			// Money items get 99999 added, so an item of value 50 orders as 100049 and sorts after
			// ordinary items below that value.
			return a.value + 99999;
		}
		return a.value;
	}

	void OnEnable(){
		ItemAttrs a = ItemsAttrs.get (name);
		// Resetting the cached values makes the Update call below redraw both the count and the
		// layout.
		lastCount = -1;
		lastSprite = null;
		baseImage.enabled = true;
		countText.enabled = true;
		baseImage.sprite = a.sprite;
		Update ();
	}

	void OnDisable(){
		// A drag copy left over from a drag interrupted by disabling is destroyed here.
		returning = false;
		if(controlImage != null){
			Destroy(controlImage.gameObject);
		}
	}

	public void OnBeginDrag (PointerEventData eventData) {
		controlImage = Instantiate (baseImage).GetComponent<Image>();
		controlImage.transform.SetParent (controlBase.transform, false);
		controlImage.transform.position = baseImage.transform.position;		

		if(material == null)
			material = new Material (Shader.Find ("UI/Default Outline"));
		controlImage.material = material;

		dragOffset = eventData.position - (Vector2)controlImage.transform.position;
		// The copy loses its ImageDynamicLoad so that component cannot swap the copy's sprite
		// while it is being dragged.
		Destroy (controlImage.GetComponent<ImageDynamicLoad>());
	
		baseImage.enabled = false;
		countText.enabled = false;
		// This is where a rejected drop returns to.
		toPos = baseImage.transform.position;

		if(area != null){
			area.setActive(false);
		}

		bz = 0;
		borderSize = 0;
	}

	public void OnDrag (PointerEventData eventData) {
		ItemAttrs ai = ItemsAttrs.get (name);

		controlImage.transform.position = eventData.position - dragOffset;

		Vector3 p = (Vector2) controlImage.transform.position + getOriginOffset ();
		Debug.DrawRay (Camera.main.ScreenToWorldPoint (new Vector3(p.x, p.y, 1)), Vector3.one, Color.red);

		// The outline appears only over the map, in the valid or invalid color; elsewhere it fades
		// out.
		if (m.objectInside (ai.o.GetComponent<TileObject>(), p, ai.layer)) {
			if (m.validObject (ai.o.GetComponent<TileObject>(), p, ai.layer)) {
				material.SetColor("_BorderColor", m.values.itemDragValidColor);
			} else {
				material.SetColor("_BorderColor", m.values.itemDragInvalidColor);
			}
			borderSize = 1.5f;
		} else {
			borderSize = 0;
		}
	}

	public void OnEndDrag (PointerEventData eventData) {
		// End Drag, if in an available place, set here, else, return to last place
		ItemAttrs ai = ItemsAttrs.get (name);

		Vector3 p = (Vector2) controlImage.transform.position + getOriginOffset ();
		Debug.DrawRay (Camera.main.ScreenToWorldPoint (new Vector3(p.x, p.y, 1)), Vector3.one, Color.red);

		// On success one unit is used and the original icon is shown again; on failure FixedUpdate
		// animates the copy back.
		if (m.place (ai.o.GetComponent<TileObject>(), p, ai.layer)) {
			ai.count--;
			baseImage.enabled = true;
			countText.enabled = true;
			Destroy (controlImage.gameObject);
		} else {
			returning = true;
		}

		if(area != null){
			area.setActive(true);
		}
	}

	Vector2 getOriginOffset(){
		baseImage.rectTransform.GetWorldCorners (corners);
		// With a negative infinite size, the bounds start with min at +∞ and max at −∞, so the
		// first Encapsulate snaps to that corner instead of including (0,0,0).
		b = new Bounds (Vector3.zero, Vector3.one * float.NegativeInfinity);
		b.Encapsulate (corners [0]);
		b.Encapsulate (corners [1]);
		b.Encapsulate (corners [2]);
		b.Encapsulate (corners [3]);
		return new Vector2 (originOffset.x * b.size.x, originOffset.y * b.size.y);
	}
}
