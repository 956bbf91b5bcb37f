/*
 * Shows a shared message screen, with optional sound; when a target object is given, that object
 * gets an "Ok" message once the screen is dismissed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgManager : MonoBehaviour {

	public GameObject screen;
	public Text text;
	public AudioSource sound;

	GameObject target;
    
	private static MsgManager m;

	void Awake (){
		m = this;
	}

	public static void show(string text, bool playSound=true)
	{
		m.screen.SetActive(true);
		m.text.text = text;
		m.sound.enabled = playSound;
	}

	public static void show(string text, GameObject target)
	{
		m.screen.SetActive(true);
		m.text.text = text;
		m.target = target;
	}

	public void hide()
	{
		screen.SetActive(false);
		// The target is cleared after notifying so it receives Ok only once; forceHide leaves it
		// set, so the next hide() still notifies it.
		if(m.target != null)
		{
			m.target.SendMessage("Ok");
			m.target = null;
		}
	}
	public static void forceHide(){
		m.screen.SetActive(false);
	}
}
