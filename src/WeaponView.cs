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
	
	public void Build(Weapon r){
		image.sprite = r.sprite;
		if(nameText != null){
			nameText.text = TextLang.get(r.showName);
		}
		if(dayText!=null){
			dayText.text = r.dayMin+"-"+r.dayMax;
			// Only the maxima are compared. Day 3-8 against night 2-10 marks day bad and night
			// good; equal maxima use normalColor.
			if(r.dayMax<r.nightMax){
				dayText.color = badColor;
			}else if(r.dayMax>r.nightMax){
				dayText.color = goodColor;
			}else{
				dayText.color = normalColor;
			}
		}
		if(nightText!=null){
			nightText.text = r.nightMin+"-"+r.nightMax;
			if(r.nightMax<r.dayMax){
				nightText.color = badColor;
			}else if(r.nightMax>r.dayMax){
				nightText.color = goodColor;
			}else{
				nightText.color = normalColor;
			}
		}
	}
}
