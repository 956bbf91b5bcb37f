using UnityEngine;
using System;

/// <summary>
/// Plays once per game day when the clock is inside the hour after time.
/// </summary>
public class SoundEvent : MonoBehaviour {

	public float time;

	AudioSource sound;
    [NonSerialized]
    public int day = 0;
	// Use this for initialization
	void Start () {
		this.sound = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		int dia = TimeSystem.getDay ();
		float hora = TimeSystem.getTime ();

        if (this.day <= dia && hora > this.time && hora < this.time + 1 && !this.sound.isPlaying)
		{
			this.sound.Play ();
            // Setting day to the next day blocks a replay later the same day.
            day = dia + 1;
		}	
	}
}
