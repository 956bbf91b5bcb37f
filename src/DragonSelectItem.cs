/*
 * Selection tile for one dragon item in the current castle's heliport. Update redraws the
 * highlight when either the current castle's dragon name or the current castle id changes. It
 * redraws the owned-count badge when ItemsAttrs reports a new count. select replaces the heliport
 * contents with this dragon. visible shows the tile when at least one is owned or it is the dragon
 * already placed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DragonSelectItem : BaseItem {
	public Text nameText;
	public Image image;
	public GameObject selectedView;
	public GameObject activeView;
	public Text quantityText;
	public GameObject quantityView;

	private string lastName = String.Empty;
	private int lastID = -1;
	private int lastQuantity = -1;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		ItemAttrs attr = ItemsAttrs.get(name);
		string castleDragon = getCastleDragonName();
		if(!lastName.Equals(castleDragon) || lastID != Globals.castles.actualCastle[0]) {
			if(castleDragon.Equals(attr.name)) {
				selectedView.SetActive(true);
				activeView.SetActive(false);
			}
			else {
				selectedView.SetActive(false);
				activeView.SetActive(true);
			}
			lastName = castleDragon;
			lastID = Globals.castles.actualCastle[0];
		}
		if(lastQuantity != attr.count) {
			quantityText.text = attr.count.ToString();
			if(attr.count > 0) {
				quantityView.SetActive(true);
			}
			else {
				quantityView.SetActive(false);
			}
			lastQuantity = attr.count;	
		}
	}

	/// <summary>
	/// Returns String.Empty when the current castle has no dragon, so no named tile matches and
	/// every tile shows activeView.
	/// </summary>
	private string getCastleDragonName() {
		Dragon dragon = Globals.castles.get().getDragon();
		if(dragon != null) {
			return Globals.castles.get().heliport.get().name;
		}
		return String.Empty;
	}

	public void select() {
		// select does nothing when the current castle has no heliport.
		if(Globals.castles.get().heliport != null) {
				Globals.castles.get().heliport.replace(name);
		}
	}

	public override bool visible() {
		int count = ItemsAttrs.get(name).count;
		bool actual = false;
		if(Globals.castles.get().getDragon() != null) {
				actual = Globals.castles.get().getDragon().name.Equals(name);
		}
		return count > 0 || actual;
	}

	public override int getOrder() {
		ItemAttrs attr = ItemsAttrs.get(name);
		// Coin-priced dragons sort by value. Gem-priced ones get 999999999 added so they follow
		// all coin-priced ones.
		if(!attr.specialMoney) {
			return attr.value;
		}
		else {
			return attr.value + 999999999;
		}
	}

	void OnEnable () {
		ItemAttrs attr = ItemsAttrs.get(name);
		nameText.text = TextLang.get(attr.showName);
		image.sprite = attr.spriteUI;
		// Resetting all three caches makes the Update below redraw both the highlight and the
		// count badge.
		lastName = String.Empty;
		lastID = -1;
		lastQuantity = -1;
		Update();
	}
}
