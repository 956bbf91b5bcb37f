/*
 * Makes the castle screen pan the camera by forwarding each drag delta. When this screen is
 * enabled as the edit menu, it also switches the camera, sun and castles into edit mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CastleScreenManager : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler {

	public bool editMenu;
	/// <summary>
	/// This is shared across screens. MainScreenManager reads it on disable to skip its teardown
	/// while the edit menu is taking over.
	/// </summary>
	public static bool isEdit;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void OnBeginDrag(PointerEventData data)
	{
		MainCamera.setDrag (data.delta);
	}
	
	public void OnDrag(PointerEventData data)
	{
		MainCamera.setDrag (data.delta);
	}
	
	public void OnEndDrag(PointerEventData data)
	{
	}

	void OnEnable()
	{
		isEdit=editMenu;
		if (editMenu) {
			MainCamera.resetSize ();
			Sun.setMode(1);
			Globals.castles.toEditMenu();
		}
	}
}
