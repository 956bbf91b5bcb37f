/*
 * Shows a bait item's localized name, icon and stock count from ItemsAttrs, and on use spends one
 * unit and passes the bait to BaitManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaitUseItem : BaseItem {

	public Text nameText;
	public Image image;
	public Text quantityText;

	private int lastQuantity = -1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		ItemAttrs itemAttrs = ItemsAttrs.get (name);
		// The count text is rewritten only when the stored count differs from the last one shown;
		// the starting value of -1 forces the first write.
		if(lastQuantity != itemAttrs.count){
			quantityText.text = itemAttrs.count.ToString ();
			lastQuantity = itemAttrs.count;
		}
	}

	void OnEnable(){
		if(nameText != null){
			nameText.text = TextLang.get(ItemsAttrs.get(name).showName);
		}
		image.sprite = ItemsAttrs.get (name).spriteUI;
	}

	public override bool visible(){
		return ItemsAttrs.get (name).count > 0;
	}

	public void use(){
		// Both checks must pass before anything changes; the stock then drops by one, the bait is
		// applied and the map selection is cleared.
		if(ItemsAttrs.get(name).canAdd (-1) && BaitManager.canUse(name)){
			ItemsAttrs.get (name).count --;
			BaitManager.use(name);
			MapScreen.selectNone();
		}
	}
}
