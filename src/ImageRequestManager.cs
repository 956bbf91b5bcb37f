/*
 * Loads sprites from Resources on behalf of ImageDynamicLoad through a single static instance that
 * is set in Awake.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ImageRequest{
	public string src;
	public bool isDone;
	public Sprite sprite;
}

public class ImageRequestManager : MonoBehaviour {
	
	public int delay = 5;
	private int t;
	private Queue<ImageRequest> list = new Queue<ImageRequest>();

	public static ImageRequestManager instance;

	void Awake(){
		instance = this;
	}

	void Update () {
		t++;
		// Batch size grows with the queue: 16 queued requests are handled 3 per frame once more
		// than delay frames have passed.
		int count = list.Count / 8 + 1;
		if(t > delay){

			for(int i=0;i<count;i ++){
				if(list.Count > 0){
					ImageRequest r = list.Dequeue();
					r.sprite = Resources.Load<Sprite>(r.src);
					r.isDone = true;
					t = 0;
				}
			}
		}
	}

	public ImageRequest Load(string src){
		ImageRequest r = new ImageRequest();
		r.src = src;

		// An empty queue sets the counter to delay, and the sprite is then loaded at once, so the
		// returned request is already done.
		if(list.Count == 0){
			t = delay;
		}
		r.sprite = Resources.Load<Sprite>(r.src);
		r.isDone = true;
		return r;
	}
}
