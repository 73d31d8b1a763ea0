// Stand-in for the Unity engine: sprites, sprite renderers and sound.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip played since the host last cleared it, one-shots included.</summary>
        public static readonly List<AudioClip> played = new List<AudioClip>();

        public AudioClip clip;
        float vol = 1;
        public float volume { get => vol; set => vol = Mathf.Clamp(value, 0f, 1f); }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c != null) played.Add(c);
        }
    }
}
