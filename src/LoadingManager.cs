/*
 * Shows and hides the loading overlay through one shared instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour {

	public static LoadingManager instance;
	public GameObject view;
	// Use this for initialization
	void Awake () {
		instance = this;
	}

	public void show()
	{
		view.SetActive (true);
	}

	public void hide()
	{
		view.SetActive (false);
	}
}
