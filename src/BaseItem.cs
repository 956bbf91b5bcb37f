/*
 * Common base for list entries: it holds the lookup key, section and show/hide area, and sorts by
 * getOrder, which subclasses override together with visible.
 */
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Json;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BaseItem : MonoBehaviour, IComparable<BaseItem> {

	public string name;
	public string section;
	
	public ShowHideArea area;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public virtual bool visible(){
		return true;
	}

	public virtual int getOrder(){
		return 0;
	}
	
	/// <summary>
	/// Sorts ascending by order: an item with order 3 comes before one with order 10, since 3 − 10
	/// is negative.
	/// </summary>
	public int CompareTo(BaseItem item){
		return getOrder() - item.getOrder();
	}
}
