/*
 * Selection tile for an owned castle. Update compares Globals.castles.actualCastle[0] with the
 * last seen id. On a change it shows selectedView and sets the image's outline width: 1.5 for the
 * current castle, 0 otherwise. visible hides castles that are not available, and getOrder sorts by
 * price.
 */
using UnityEngine;
using UnityEngine.UI;

public class CastleSelectItem : BaseItem {
	public Text nameText;
	public Color selectColor;
	public Image image;
	public Text floorsText;
	public Text limitText;
	public GameObject selectedView;

	private Material m;
	private int lastID = -1;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		CastleValues attr = CastleAttrs.get(name);
		if(lastID != Globals.castles.actualCastle[0]) {
			selectedView.SetActive(attr.id == Globals.castles.actualCastle[0]);
			if(m == null) {
				// The outline material is made once per tile and kept in m, so later refreshes
				// only change _BorderSize.
				m = new Material(Shader.Find("UI/Default Outline"));
				m.SetColor("_BorderColor", selectColor);
				image.material = m;
			}
			m.SetFloat("_BorderSize", attr.id == Globals.castles.actualCastle[0] ? 1.5f : 0f);
			image.enabled = false;	//ugly forcing refresh
			image.enabled = true;
			lastID = Globals.castles.actualCastle[0];
		}
	}

	public void select() {
		Globals.castles.set(CastleAttrs.get(name).id);
	}

	public override bool visible() {
		CastleValues attr = CastleAttrs.get(name);
		return attr.avalible;
	}

	public override int getOrder() {
		CastleValues attr = CastleAttrs.get(name);
		// Castles with a positive value sort by price. A value of zero or less is shifted by
		// 999999999 to follow them: value 500 gives 500, value 0 gives 999999999.
		if(attr.value > 0) {
			return attr.value;
		}
		else {
			return attr.value + 999999999;
		}
	}

	void OnEnable () {
		CastleValues attr = CastleAttrs.get(name);
		nameText.text = TextLang.get(attr.showName);
		image.sprite = attr.sprite;
		floorsText.text = attr.floors + " "+ TextLang.get("floors");
		limitText.text = TextLang.get("limit") + ":" + attr.capacity;
		// Clearing lastID makes the Update below redraw the selection state.
		lastID = -1;
		Update();
	}
}
