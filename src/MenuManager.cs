/*
 * Navigates between the menu screens as a singleton. Awake hides every menu and enables the
 * transition, then Start transitions to the main menu. Each go method changes state only when
 * Transition.Play accepts the switch: it then closes open message and question popups, records
 * which go method Cancel should call and logs the screen. Update turns the Cancel button into back
 * navigation or a quit prompt.
 */
using UnityEngine;
using System;

public class MenuManager : MonoBehaviour {
	public static MenuManager instance;

	public GameObject transition;
	public GameObject mainScreen;
	public GameObject mainMenu;
	public GameObject worldMenu;
	public GameObject myCastleMenu;
	public GameObject mapMenu;
	public GameObject shopMenu;
	public GameObject monstersMenu;
	public GameObject optionsMenu;
	public GameObject creditsMenu;
	public GameObject playersMenu;

	public SwapMenu shopSwap;
	public SwapMenu monsterSwap;

	/// <summary>
	/// Name of the go method that Cancel invokes through SendMessage; null means the main menu,
	/// where Cancel asks to quit. Renaming a go method breaks these strings.
	/// </summary>
	string back = null;

	/// <summary>
	/// Toggled by disableBack and enableBack; while false, Cancel is ignored entirely.
	/// </summary>
	bool canBack = true;

	void Awake () {
		instance = this;

		transition.SetActive (true);

		mainMenu.SetActive (false);
		worldMenu.SetActive (false);
		myCastleMenu.SetActive (false);
		mapMenu.SetActive (false);
		shopMenu.SetActive (false);
		monstersMenu.SetActive (false);
		optionsMenu.SetActive (false);
		creditsMenu.SetActive (false);
		playersMenu.SetActive (false);
	}

	void Start () {
		Transition.start (mainMenu);
	}

	public void showMainScreen () {
		if (!mainScreen.activeSelf){
			mainScreen.SetActive(true);
		}
	}

	public void hideMainScreen () {
		if (mainScreen.activeSelf){
			mainScreen.SetActive(false);
		}
	}



	void Update () {
		// Back-hiders are handled first, then back buttons, and only then the menu history.
		if (Input.GetButtonDown ("Cancel") && TutorialManager.isFinish () && canBack) {
			if (BackHide.isBack ()) {
				BackHide.back ();
			} else if (BackButton.isBack ()){
				BackButton.back();
			} else if (back == null) {
				// The question is shown with this object passed along. The parameterless Yes and
				// No methods below quit the application or do nothing.
				AskManager.show (TextLang.get ("quit"), gameObject);
			} else {
				SendMessage (back);
			}
		}
	}

	void Yes () {
		Application.Quit ();
	}

	void No () {
	}

	void go () {
		MsgManager.forceHide ();
		AskManager.forceHide ();
	}

	public void goMainMenu () {
		// When Play returns false, back and analytics stay as they were.
		if (Transition.Play (mainMenu)) {
			go ();
			back = null;
			Analytics.LogScreen ("Main_Menu");
		}
	}

	public void goWorldMenu () {
		if (Transition.Play (worldMenu)) {
			go ();
			back = "goMainMenu";
			Analytics.LogScreen ("World_Map");
		}
	}
	public void goMyBoatMenu () {
		if (Transition.Play (myCastleMenu)) {
			go ();
			back = "goMainMenu";
			Analytics.LogScreen ("My_Boat");
		}
	}

	public void goMapMenu (string name) {
		if (Transition.Play (mapMenu)) {
			go ();
			back = "goWorldMenu";
			// The map is chosen after the transition starts, and the logged name is read back from
			// Globals.maps.
			Globals.maps.showMap (name);
			Analytics.LogScreen ("Map_"+Globals.maps.getMapName());
		}
	}

	public void goFishsMenu () {
		if (Transition.Play (monstersMenu)) {
			go ();
			back = "goMainMenu";
			Analytics.LogScreen ("Fish_Menu");
		}
	}

	public void goShopMenu () {
		if (Transition.Play (shopMenu)) {
			go ();
			back = "goMainMenu";
			Analytics.LogScreen ("Shop_Menu");
		}
	}

	public void goOptionsMenu () {
		if (Transition.Play (optionsMenu)) {
			go ();
			back = "goMainMenu";
			Analytics.LogScreen ("Options_Menu");
		}
	}

	public void goCreditsMenu () {
		if (Transition.Play (creditsMenu)) {
			go ();
			// Credits are reached from options, so Cancel returns there rather than to the main
			// menu.
			back = "goOptionsMenu";
			Analytics.LogScreen ("Credits");
		}
	}

	public void goPlayersMenu () {
		if (Transition.Play (playersMenu)) {
			go ();
			back = "goMainMenu";
			Analytics.LogScreen ("Players_Menu");
		}
	}

	/// <summary>
	/// Expects "menuId,swapMenu,swapPage". For example, "2,1,0.5" opens the shop and calls
	/// shopSwap.set(1, 0.5). All three fields must parse even for menus that ignore the last two.
	/// The page uses invariant culture, so '.' is the decimal separator. An unknown id does
	/// nothing.
	/// </summary>
	public void goDirect (string location){
		string[] strs = location.Split (new char[]{','});
		int menuId = int.Parse(strs[0]);
		int swapMenu = int.Parse (strs [1]);
		float swapPage = float.Parse(strs [2], System.Globalization.CultureInfo.InvariantCulture);
		switch (menuId) {
		case 0: goMainMenu(); break;
		case 1: goMyBoatMenu();break;
		case 2: goShopMenu();shopSwap.set(swapMenu, swapPage); break;
		case 3: goFishsMenu();monsterSwap.set(swapMenu, swapPage); break;
		case 4: goWorldMenu(); break;
		case 5: goOptionsMenu(); break;
		}
	}

	public void disableBack () {
		canBack = false;
	}

	public void enableBack () {
		canBack = true;
	}
}
