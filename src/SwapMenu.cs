/*
 * Switches between tabbed menus, each of which needs an Animator and a ScrollRect, and keeps the
 * matching SwapButtons in step. set plays the exit and enter animations and scrolls the new menu.
 * While this object is inactive, set only records the menu and scroll position. OnEnable shows
 * them without animation and then resets to menu 0 at the top.
 */
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class SwapMenu : MonoBehaviour {

	public GameObject[] menus;
	public SwapButton[] buttons;
	int startMenu;
	GameObject prev;
	GameObject actual;
	float startPos=1;

	void Start () {

	}
	
	void Update () {

	}

	public void set(int i){
		set(i, 1);
	}

	public void set(int i, float pos){
		if(!gameObject.activeInHierarchy){
			startMenu = i;
			startPos = pos;
			return;
		}
		// Ignores a request for the current menu, and any request while the menu being left is
		// still active.
		if(actual == menus[i] || (prev!=null && prev.activeSelf)){
			return;
		}
		prev = actual;
		if(prev!=null){
			prev.GetComponent<Animator>().Play("SwapExit");
		}
		actual = menus[i];
		actual.SetActive(true);
		Analytics.LogViewItemList(actual.name);
		actual.GetComponent<Animator>().Play("SwapEnter");
		actual.GetComponent<ScrollRect>().verticalNormalizedPosition = pos;
		for (int j = 0; j < buttons.Length; j++) {
			buttons[j].deselect();
		}
		if(buttons.Length>0){
			buttons[i].select();
		}
	}

	void OnEnable(){
		foreach(var m in menus){
			m.SetActive(false);
		}
		menus[startMenu].SetActive(true);
		prev = null;
		actual = menus[startMenu];
		actual.GetComponent<ScrollRect>().verticalNormalizedPosition = startPos;

		for (int j = 0; j < buttons.Length; j++) {
			buttons[j].deselect();
		}
		if(buttons.Length>0){
			buttons[startMenu].select();
		}
		startMenu = 0;
		startPos = 1;
	}
}
