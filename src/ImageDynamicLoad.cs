/*
 * Loads an Image's sprite from Resources under "Dynamic/" plus the sprite's name, but only while
 * the image is near its parent ScrollRect's viewport, and shows a shared loading sprite until
 * then. Scrolling out swaps back to the loading sprite and drops the request. lastSprite detects
 * sprite changes made elsewhere, which restart loading through reload.
 */
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Json;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ImageDynamicLoad : MonoBehaviour {
	
	public bool fixedPos = false;
	private string src;
	private ImageRequest loading;

	public static Sprite loadingSprite;
	private static float freeDelay = 10;
	/// <summary>
	/// Shared by all instances, so UnloadUnusedAssets runs at most once per freeDelay seconds
	/// across the whole app.
	/// </summary>
	private static float lastFreeTime;
	
	private RectTransform viewport;
	private Sprite lastSprite;
	private bool _loaded;

	void OnEnable(){
		if(loadingSprite == null){
			loadingSprite = Resources.Load<Sprite>("loading");
		}
		Image i = GetComponent<Image>();
		ScrollRect s = GetComponentInParent<ScrollRect>();
		if(s != null){
			viewport = s.viewport;
		}
		// Every sprite change made here also updates lastSprite, so only outside changes trigger
		// reload.
		if(lastSprite != i.sprite){
			reload();
			lastSprite = i.sprite;
		}
	}

	public void reload(){
		Image i = GetComponent<Image>();
		if(i.sprite != null){
			src = "Dynamic/" + i.sprite.name;
		}
		loading = null;
		_loaded = false;
	}

	public bool loaded(){
		return loading != null && loading.isDone;
	}

	void Update () {
		Image i = GetComponent<Image>();
		if(lastSprite != i.sprite){
			reload();
			lastSprite = i.sprite;
		}

		RectTransform rt = GetComponent<RectTransform>();
		Rect rec = new Rect();
		
		// The viewport rect grows by half the item's size on each side. A viewport from −200 to
		// 200 with a 100-wide item becomes −250 to 250.
		if(viewport != null){
			rec = viewport.rect;
			rec.width += rt.rect.width;
			rec.height += rt.rect.height;
			rec.center -= rt.rect.size * 0.5f;
		}

		// Without a ScrollRect, or with fixedPos set, the image always loads.
		if(fixedPos || viewport == null || rec.Contains (viewport.InverseTransformPoint (rt.position))){
			if(loading == null){
				print("Loading: " + src);
				loading = ImageRequestManager.instance.Load(src);
				i.sprite = loadingSprite;
				lastSprite = i.sprite;
				_loaded = false;
			}
		}else{
			if(loading != null && loading.isDone){
				print("Unload: " + src);
				i.sprite = loadingSprite;
				lastSprite = i.sprite;

				if(Time.unscaledTime - lastFreeTime > freeDelay){
					Resources.UnloadUnusedAssets();
					lastFreeTime = Time.unscaledTime;
				}
				loading = null;
			}
		}

		// Once the request is done its sprite is applied every frame. The message is printed only
		// on the first of these frames.
		if(loading != null && loading.isDone){
			if(!_loaded){
				print("Finish Loading: " + src);
			}
			i.sprite = loading.sprite;
			lastSprite = i.sprite;
			_loaded = true;
		}
	}
}
