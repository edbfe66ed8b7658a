// Stand-in for the Unity engine's audio: nothing is heard. An AudioSource plays its clip for the
// clip's length (a blank clip lasts 0 s, so it stops at once) or, looping, until stopped.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float length;
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        bool playing;
        float started;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime - started < clip.length);

        public void Play()
        {
            playing = true;
            started = Time.unscaledTime;
        }
    }
}
