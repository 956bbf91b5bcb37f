/*
 * Selection tile for an owned weapon looked up by name. Start creates the outline material. Update
 * sets the border to 1.5 for the actual weapon and 0 otherwise whenever Globals.weapons.actual
 * changes. select only acts on available weapons and also calls MapScreen.selectNone.
 */
using UnityEngine;

public class WeaponSelectItem : BaseItem {
	public Color selectColor;
	public WeaponView weaponView;

	private Material m;
	/// <summary>
	/// OnEnable resets this to -1 so the next Update reapplies the border.
	/// </summary>
	private int lastActual = 0;

	// Use this for initialization
	void Start () {
		m = new Material(Shader.Find("UI/Default Outline"));
		m.SetColor("_BorderColor", selectColor);
		weaponView.image.material = m;
	}
	
	// Update is called once per frame
	void Update () {
		Weapon attr = Globals.weapons.get(name);
		if(lastActual != Globals.weapons.actual) {
			m.SetFloat("_BorderSize", Globals.weapons.actual == attr.id ? 1.5f : 0f);
			lastActual = Globals.weapons.actual;
		}
	}

	public override bool visible() {
		Weapon attr = Globals.weapons.get(name);
		return attr.available;
	}

	public void select() {
		Weapon attr = Globals.weapons.get(name);
		if(attr.available) {
			Globals.weapons.actual = attr.id;
			MapScreen.selectNone();
		}
	}

	public void OnEnable () {
		Weapon attr = Globals.weapons.get(name);
		weaponView.Build(attr);
		lastActual = -1;
	}
}
