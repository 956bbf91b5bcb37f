/*
 * Fills a weapon card with its sprite, its localized name, and its day and night ranges as min-max
 * text. Each range is coloured by comparing the two maxima, so dayMax 8 against nightMax 5 shows
 * day in the good colour and night in the bad one. Equal maxima use the normal colour. Text fields
 * left null are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using Extensions;

public class WeaponView : MonoBehaviour {

	public Image image;
	public Text dayText;
	public Text nightText;
	public Text nameText;
	public Color goodColor;
	public Color normalColor;
	public Color badColor;

	void Start () {
	}
	
	public void Build(Weapon weapon){
		image.sprite = weapon.sprite;
		if(nameText != null){
			nameText.text = TextLang.get(weapon.showName);
		}
		if(dayText!=null){
			dayText.text = weapon.dayMin+"-"+weapon.dayMax;
			if(weapon.dayMax<weapon.nightMax){
				dayText.color = badColor;
			}else if(weapon.dayMax>weapon.nightMax){
				dayText.color = goodColor;
			}else{
				dayText.color = normalColor;
			}
		}
		if(nightText!=null){
			nightText.text = weapon.nightMin+"-"+weapon.nightMax;
			if(weapon.nightMax<weapon.dayMax){
				nightText.color = badColor;
			}else if(weapon.nightMax>weapon.dayMax){
				nightText.color = goodColor;
			}else{
				nightText.color = normalColor;
			}
		}
	}
}
