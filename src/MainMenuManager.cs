using UnityEngine;

/// <summary>
/// Empty menu controller, kept as a scene component.
/// </summary>
public class MainMenuManager : MonoBehaviour {
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}
}
