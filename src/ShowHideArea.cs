/*
 * Eases a UI element between its starting anchored position and that position plus offset. Each
 * physics step moves it 1/smooth of the remaining distance, so a smooth of 4 covers a quarter per
 * step. Enabling the element snaps it back to the start and sets it to shown.
 */
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class ShowHideArea : MonoBehaviour {
	public Vector2 offset;
	public float smooth;
	bool active;
	Vector2 startPos;

	void Awake(){
		var r = GetComponent<RectTransform>();
		startPos = r.anchoredPosition;
	}

	void OnEnable(){
		var r = GetComponent<RectTransform>();
		r.anchoredPosition = startPos;
		active = true;
	}

	public void setActive(bool a){
		active = a;
	}

	void FixedUpdate () {
		var r = GetComponent<RectTransform>();
		if(active){
			r.anchoredPosition += (startPos-r.anchoredPosition)/smooth;
		}else{
			r.anchoredPosition += (startPos+offset-r.anchoredPosition)/smooth;
		}
	}
}
