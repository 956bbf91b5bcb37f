using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the "Game" scene at once on start.
/// </summary>
public class StartGame : MonoBehaviour {
	// Use this for initialization
	void Start () {
		SceneManager.LoadScene ("Game");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
