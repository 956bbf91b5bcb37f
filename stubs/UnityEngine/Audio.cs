// Stand-in for UnityEngine (Unity engine): AudioClip, AudioSource and the audio mixer, written for this game's scripts. State only, no sound.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
        }
    }

    // Playing lasts the clip's length (in unscaled time, times pitch), or until Stop; a looping
    // source plays on. Play without a clip does nothing.
    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float start;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        float Elapsed => (Time.unscaledTime - start) * pitch;

        public bool isPlaying => playing && !paused && clip != null && (loop || Elapsed <= clip.length);

        public void Play()
        {
            if (clip == null) return;
            playing = true; paused = false; start = Time.unscaledTime;
        }

        public void Stop() { playing = false; paused = false; }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { Stop(); }
    }
}

namespace UnityEngine.Audio
{
    // Exposed parameters are recorded by name.
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
