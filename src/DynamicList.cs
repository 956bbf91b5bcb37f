/*
 * Builds a horizontal strip of items from a template, one per name, sorted by each item's
 * getOrder. Every frame it hides items whose visible() is false and, when autoLayout is on, packs
 * the visible ones left to right and sizes the container to fit.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Json;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DynamicList : MonoBehaviour {
	
	public BaseItem itemBase;
	public string[] names;
	public float space;
	public ShowHideArea area;

	public bool autoLayout = true;
	private List<BaseItem> items;

	void Awake(){
		items = new List<BaseItem>();
		foreach(string name in names){
			// Each clone shares the template's parent and scale, gets its name as a lookup key and
			// the shared area, and is activated even if the template is inactive.
			BaseItem a = Instantiate (itemBase).GetComponent<BaseItem>();
			a.transform.SetParent(itemBase.transform.parent, false);
			a.transform.localScale = itemBase.transform.localScale;
			a.name = name;
			a.area = area;
			a.gameObject.SetActive(true);
			
			items.Add(a);
		}
		// This uses BaseItem.CompareTo, so the order is fixed once here.
		items.Sort();
	}

	void Update(){
		// Packing starts one gap in. Two visible items 100 wide with a gap of 10 sit at x = 10 and
		// 120, and the container ends up 230 wide.
		float x = space;
		for(int i=0;i<items.Count;i++){
			if(items[i].visible()){
				if(!items[i].gameObject.activeSelf)
					items[i].gameObject.SetActive(true);
				
				if(autoLayout){
					RectTransform r = items[i].GetComponent<RectTransform>();
					r.localPosition = new Vector3(x, r.localPosition.y, r.localPosition.z);
					
					x += r.rect.width * r.localScale.x + space;
				}
			}else{
				if(items[i].gameObject.activeSelf)
					items[i].gameObject.SetActive(false);
			}
		}
		if(autoLayout){
			RectTransform r = GetComponent<RectTransform>();
			r.sizeDelta = new Vector2(x, r.sizeDelta.y);
		}
	}
}
