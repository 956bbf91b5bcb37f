/*
 * Plays its AudioSource at random intervals while the game clock is strictly inside the t0..t1
 * window. After each play the next allowed start is set minDelay to maxDelay seconds of Time.time
 * later.
 */
using UnityEngine;
using System;

public class SoundRandom : MonoBehaviour {
	public float t0,t1;
    public float minDelay,maxDelay;
    [NonSerialized]
    public float t = 0;
    AudioSource sound;

	// Use this for initialization
	void Start () 
	{
		this.sound = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		int day = TimeSystem.getDay ();
		float time = TimeSystem.getTime ();
		if (this.sound.isPlaying)
			return;

        // When t1 < t0 the window wraps around: t0 22 and t1 4 allow times after 22 or before 4.
        if (t1 < t0)
		{
            if (time > t0 || time < t1 )
            {
				if(Time.time > this.t)
				{
					this.sound.Play ();
                    this.t = Time.time + minDelay + ((maxDelay - minDelay) * UnityEngine.Random.value);
				}
			}
        }
        else
        {
			if(time > t0 && time < t1 && Time.time > this.t)
			{
				this.sound.Play ();
                this.t = Time.time + minDelay + ((maxDelay - minDelay) * UnityEngine.Random.value);
			}
		}
	}
}
