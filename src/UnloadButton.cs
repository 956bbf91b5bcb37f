/*
 * Component with empty Start and Update methods and no fields.
 */
using UnityEngine;
using UnityEngine.UI;
using Extensions;

public class UnloadButton : MonoBehaviour {
	
	void Start () {}
	
	void Update () {}
}
