/*
 * Runs a single shared yes/no prompt. show sets the text and remembers the object that asked, and
 * the Yes or No button sends that answer back to it by message name.
 */
using UnityEngine;
using UnityEngine.UI;

public class AskManager : MonoBehaviour {

	public GameObject screen;
	public Text text;
	private GameObject target;
	private static AskManager instance;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Call this before yes or no, because those methods send their reply to the target stored
	/// here.
	/// </summary>
	public static void show(string text,GameObject o)
	{
		instance.screen.SetActive (true);
		instance.text.text = text;
		instance.target = o;
	}

	public void yes()
	{
		screen.SetActive (false);
		// DontRequireReceiver lets a target without a Yes method dismiss the prompt without an
		// error.
		target.SendMessage ("Yes", SendMessageOptions.DontRequireReceiver);
		target = null;
	}
	
	public void no()
	{
		screen.SetActive (false);
		target.SendMessage ("No", SendMessageOptions.DontRequireReceiver);
		target = null;
	}

	public static void forceHide()
	{
		instance.screen.SetActive (false);
	}
}
