/*
 * Draws a hunt cabin's status each frame from the HuntCabinObject on the selected tile object: a
 * bar scaled to the fill level, a "full" label and a no-monsters label.
 */
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HuntCabinUI : TileObjectUI {

	public GameObject bar;
	public GameObject fullText;
	public GameObject noMonstersText;

	void Start () {
	}

	void Update () {
		if(o != null){
			set(o.GetComponent<HuntCabinObject>().getBarFill(), o.GetComponent<HuntCabinObject>().hasMonsters());
		}
	}

	public void set(float value, bool hasMonsters){
		// Updates are skipped while time is stopped.
		if(Time.timeScale > 0){
			bar.transform.localScale = new Vector3(value, bar.transform.localScale.y, bar.transform.localScale.z);
			// The full label is toggled only when its state must change, at a fill of 1 or more.
			if((!fullText.activeSelf && value >= 1) || (fullText.activeSelf && value < 1)){
				fullText.SetActive(value >= 1);
			}
			noMonstersText.SetActive(!hasMonsters);
		}
	}

	void OnDisable(){
		// The bar and full label are reset so a reused panel doesn't show stale values.
		bar.transform.localScale = new Vector3(0, bar.transform.localScale.y, bar.transform.localScale.z);
		fullText.SetActive(false);
	}

}
