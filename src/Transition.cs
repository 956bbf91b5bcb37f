/*
 * Runs screen transitions through one static instance, which hides itself in Awake. Play makes the
 * shown screen the previous one, hides the new screen and shows the transition object. exit, enter
 * and finish then hide the old screen, show the new one and hide the transition object.
 */
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class Transition : MonoBehaviour {

	private static Transition t;
	static GameObject previous;
	static GameObject current;

	void Awake () {
		t = this;
		t.gameObject.SetActive(false);
	}

	public static void start(GameObject b){
		current = b;
		b.SetActive(true);
	}
	
	public static bool Play(GameObject b){
		// A transition that is still running is cut short: both screens and the transition object
		// are hidden first.
		if(t.gameObject.activeSelf){
			if(previous!=null && previous.activeSelf){
				previous.SetActive(false);
			}
			if(current!=null && current.activeSelf){
				current.SetActive(false);
			}
			t.gameObject.SetActive(false);
		}
		// The current screen becomes previous and stays visible; the new one is hidden until enter()
		// runs.
		previous = current;
		current = b;
		if(previous!=null && !previous.activeSelf){
			previous.SetActive(true);
		}
		if(current!=null && current.activeSelf){
			current.SetActive(false);
		}
		t.gameObject.SetActive(true);
		return true;
	}

	public static GameObject actual(){
		return current;
	}

	public void exit(){
		if(previous!=null){
			previous.SetActive(false);
		}
	}

	public void enter(){
		if(current!=null){
			current.SetActive(true);
		}
	}

	public void finish(){
		t.gameObject.SetActive(false);
	}
}
