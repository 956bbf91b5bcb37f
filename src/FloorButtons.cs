/*
 * Builds a grid of floor buttons, with one row per floor and floors[i] buttons in row i, and
 * numbers every button with a running index.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FloorButtons : MonoBehaviour {
	
	public GameObject buttonBase;
	public GameObject ListBase;

	private List<GameObject> buttons = new List<GameObject>();
	private List<GameObject> floors = new List<GameObject>();

	void Start () {
		// set(0) needs at least one button to exist when Start runs.
		set (0);
	}

	/// <summary>
	/// Any earlier rows are destroyed and the lists cleared before the grid is rebuilt.
	/// </summary>
	public void build(bool hasUnderground, int[] floors){
		for(int i=0;i<this.floors.Count;i++){
			Destroy(this.floors[i]);
		}
		buttons.Clear();
		this.floors.Clear();

		int k = 0;
		// Example: floors {1, 2} with no underground gives "floor_1 floor" (k = 0), then "2A" (k =
		// 1) and "2B" (k = 2). With an underground level the labels shift down by one, starting
		// from level 0.
		for(int i=0;i<floors.Length;i++){
			GameObject l = Instantiate(ListBase);
			l.transform.SetParent(transform);
			l.transform.localScale = Vector3.one;
			l.SetActive(true);
			this.floors.Add(l);

			for(int j=0;j<floors[i];j++){
				GameObject g = Instantiate(buttonBase);
				g.transform.SetParent(l.transform);
				g.transform.localScale = Vector3.one;

				if(hasUnderground){
					g.GetComponent<FloorButton>().build(i-1, j, floors[i] == 1);
				}else{
					g.GetComponent<FloorButton>().build(i, j, floors[i] == 1);
				}
				g.GetComponent<FloorButton>().i = k;
				g.SetActive(true);
				buttons.Add(g);
				k ++;
			}
		}

		// Reverses the order of the children, so the last row built becomes the first.
		for(int i = transform.childCount - 1;i>=0;i--){
			transform.GetChild(i).SetAsLastSibling ();
		}
	}

	void OnDisable(){
		for(int i=0;i<floors.Count;i++){
			Destroy(floors[i]);
		}
		buttons.Clear();
		floors.Clear();
	}

	public void set(int k){
		// k is the flat index given to the buttons in build.
		buttons[k].GetComponent<SelectButton>().select();
	}
}
