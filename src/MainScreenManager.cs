using UnityEngine;

public class MainScreenManager : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		CastleScreenManager.isEdit = false;
		Sun.setMode(0);
		Globals.castles.toMainMenu();
	}

	void OnDisable()
	{
		// Switching to the castle edit screen leaves the castle shown and the camera size as they
		// are.
		if (CastleScreenManager.isEdit) {
			return;
		}
			Globals.castles.hideCastle ();
		Sun.setMode(0);
		MainCamera.resetSize ();
	}


}
