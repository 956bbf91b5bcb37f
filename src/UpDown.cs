/*
 * Toggles between a view and an up button. down and up only set the mode, and Update applies it
 * once per change. OnEnable resets to the view and applies the change at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Extensions;

public class UpDown : MonoBehaviour {

	public GameObject view;
	public GameObject upButton;
	int downMode;
	int lastDownMode = -1;

	void Start () {
	}
	
	void Update () {
		if(downMode != lastDownMode){
			view.SetActive(downMode == 0);
			upButton.SetActive(downMode == 1);
			lastDownMode = downMode;
		}
	}

	void OnEnable(){
		downMode = 0;
		Update();
	}

	public void down(){
		downMode = 1;
	}

	public void up(){
		downMode = 0;
	}
}
