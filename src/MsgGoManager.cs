/*
 * Shows a message screen that remembers a menu destination, and on go() sends the player there
 * through MenuManager before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgGoManager : MonoBehaviour
{

	public GameObject screen;
	public Text text;
    
	private static MsgGoManager m;

	int menu;
	int submenu;
	float pos;

	void Awake()
	{
		m = this;
	}

	// Use this for initialization
	public void Start ()
	{
	}
	
	/// <summary>
	/// Works through the static m, which is set in Awake, so an instance must have awoken before
	/// any call.
	/// </summary>
	public static void show(string text, int menu, int submenu, float pos=1f)
	{
		m.menu = menu;
		m.submenu = submenu;
		m.pos = pos;
		m.screen.SetActive(true);
		m.text.text = text;
	}

	public void go()
	{
		// Invariant culture writes pos as 1.5 rather than 1,5, which would add an extra
		// comma-separated field to the destination string.
		MenuManager.instance.goDirect(menu + "," + submenu + "," + pos.ToString(System.Globalization.CultureInfo.InvariantCulture));
		screen.SetActive(false);
	}

	public void hide()
	{
		screen.SetActive(false);
	}
}
