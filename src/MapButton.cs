using UnityEngine;
using UnityEngine.Events;

public class MapButton : MonoBehaviour {

	public UnityEvent onClick;

	// Use this for initialization
	void Start() {

	}

	// Update is called once per frame
	void Update() {

	}

	/// <summary>
	/// Invoked by name from the game's own click handling.
	/// </summary>
	void OnClick() {
		onClick.Invoke();
	}
}
