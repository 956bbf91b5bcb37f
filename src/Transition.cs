using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class Transition : MonoBehaviour {

	private static Transition t;
	static GameObject a;
	static GameObject b;

	/// <summary>
	/// The single instance registers itself and starts hidden; the static methods rely on it.
	/// </summary>
	void Awake () {
		t = this;
		t.gameObject.SetActive(false);
	}

	public static void start(GameObject b){
		Transition.b = b;
		b.SetActive(true);
	}
	
	/// <summary>
	/// A transition still showing is cut short by hiding both of its screens.
	/// </summary>
	public static bool Play(GameObject b){
		if(t.gameObject.activeSelf){
			if(a!=null && a.activeSelf){
				a.SetActive(false);
			}
			if(Transition.b!=null && Transition.b.activeSelf){
				Transition.b.SetActive(false);
			}
			t.gameObject.SetActive(false);
		}
		// The current screen becomes a and stays visible; the new one is hidden until enter()
		// runs.
		a = Transition.b;
		Transition.b = b;
		if(a!=null && !a.activeSelf){
			a.SetActive(true);
		}
		if(Transition.b!=null && Transition.b.activeSelf){
			Transition.b.SetActive(false);
		}
		t.gameObject.SetActive(true);
		return true;
	}

	public static GameObject actual(){
		return b;
	}

	public void exit(){
		if(a!=null){
			a.SetActive(false);
		}
	}

	public void enter(){
		if(b!=null){
			b.SetActive(true);
		}
	}

	public void finish(){
		t.gameObject.SetActive(false);
	}
}
