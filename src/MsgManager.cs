using UnityEngine;
using UnityEngine.UI;

public class MsgManager : MonoBehaviour {

	public GameObject screen;
	public Text text;
	public AudioSource sound;

	GameObject obj;
    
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

	public static void show(string text, GameObject obj)
	{
		m.screen.SetActive(true);
		m.text.text = text;
		m.obj = obj;
	}

	public void hide()
	{
		screen.SetActive(false);
		if(m.obj != null)
		{
			m.obj.SendMessage("Ok");
			m.obj = null;
		}
	}
	public static void forceHide(){
		m.screen.SetActive(false);
	}
}
