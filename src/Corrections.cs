using UnityEngine;

/// <summary>
/// This component has no behaviour of its own, since Awake is empty.
/// </summary>
public class Corrections : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	
	}
}
