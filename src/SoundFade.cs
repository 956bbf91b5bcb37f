/*
 * Fades an AudioSource each frame in the direction of mode: 1 raises the volume toward its
 * starting level and starts playback, -1 lowers it and stops playback at zero. The fade uses
 * unscaled time.
 */
using UnityEngine;
using System;

public class SoundFade : MonoBehaviour {
    public float speed;
    [NonSerialized]
	public int mode = 0;

	AudioSource sound;
    float startVolume;
	// Use this for initialization
	void Start () {
		this.sound = GetComponent<AudioSource> ();
        this.startVolume = this.sound.volume;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// For example, with a speed of 0.5 and a frame of 0.1 s the volume changes by 0.05 and is
		// clamped between 0 and the starting volume.
		this.sound.volume = Mathf.Clamp (((this.sound.volume) + mode * speed * Time.unscaledDeltaTime), 0, startVolume);

		if (mode == -1 && this.sound.volume == 0 && this.sound.isPlaying)
			this.sound.Stop ();

        if (mode == 1 && this.sound.volume > 0 && !this.sound.isPlaying)
            this.sound.Play();
	}

	public void Play()
	{
		this.mode = 1;
	}

	public void Stop()
	{
		this.mode = -1;
	}
}
