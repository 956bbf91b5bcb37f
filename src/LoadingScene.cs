using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loads the Game scene in the background but holds activation until the load screen shows.
/// </summary>
public class LoadingScene : MonoBehaviour {
	private AsyncOperation o;
	public GameObject loadScreen;
	public Text loadText;
	// Use this for initialization
	void Start () {
		o = SceneManager.LoadSceneAsync("Game", LoadSceneMode.Single);
		o.allowSceneActivation = false;
	}
	// Update is called once per frame
	void Update () {
		if(loadScreen.activeSelf) {
			// Activation is allowed once the load screen is visible; progress shown is floored
			// percent.
			o.allowSceneActivation = true;
			loadText.text = "Loading "+ Mathf.FloorToInt(o.progress * 100f) + "%";
		}
	}
}
