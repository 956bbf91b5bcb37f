/*
 * Shows or hides the dragonport panel and its buttons for the current castle. While the
 * multiplayer view is open everything except the button bar is hidden; otherwise the widgets are
 * redrawn only when the mode, the castle's dragonport or its dragon changes. show and hide only
 * set the mode, and Update applies it.
 */
using UnityEngine;

public class DragonsViewManager : MonoBehaviour {

	public GameObject showButton, hideButton;
	public GameObject removeButton;
	public GameObject view;
	public GameObject buttonsView;
	/// <summary>
	/// 0 means collapsed, where only the show button is available; 1 means the panel is expanded.
	/// </summary>
	private int mode;

	private int lastMode = -1;
	private bool lastDragonport = false, lastDragon = false;

	void Update(){
		if(MultiplayerSocial.instance.isView()){
			if(showButton.activeSelf){
				showButton.SetActive(false);
			}
			if(hideButton.activeSelf){
				hideButton.SetActive(false);
			}
			if(view.activeSelf){
				view.SetActive(false);
			}
			if(!buttonsView.activeSelf){
				buttonsView.SetActive(true);
			}
			// Forgets the cached state so the panel is redrawn when the view closes.
			lastMode = -1;
			return;
		}

		bool dragonport = Globals.castles.get() != null && Globals.castles.get().hasDragonport();
		bool dragon = Globals.castles.get() != null && Globals.castles.get().getDragon() != null;
		// Without a dragonport the mode is ignored and only the button bar is left.
		if(lastMode != mode || lastDragonport != dragonport || lastDragon != dragon){
			if(!dragonport){
				showButton.SetActive(false);
				hideButton.SetActive(false);
				view.SetActive(false);
				buttonsView.SetActive(true);
			}else if(mode == 0){
				showButton.SetActive(true);
				hideButton.SetActive(false);
				view.SetActive(false);
				buttonsView.SetActive(true);
			}else{
				showButton.SetActive(false);
				hideButton.SetActive(true);
				view.SetActive(true);
				buttonsView.SetActive(false);

				// The remove button is offered only when a dragon is present.
				removeButton.SetActive(dragon);
			}
			lastMode = mode;
			lastDragonport = dragonport;
			lastDragon = dragon;
		}
	}

	void OnEnable(){
		lastMode = -1;
		// Flipping the cached flags, along with lastMode = -1, guarantees a mismatch, so the
		// Update call below redraws.
		lastDragonport = !lastDragonport;
		lastDragon = !lastDragon;
		Update();
	}

	public void show(){
		mode = 1;
	}

	public void hide(){
		mode = 0;
	}

	public void remove(){
		if(Globals.castles.get().heliport != null){
			// Replacing with an empty string clears the heliport slot.
			Globals.castles.get().heliport.replace(string.Empty);
		}
	}
}
