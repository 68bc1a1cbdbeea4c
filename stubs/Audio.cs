// Plain stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioListener), so the game's
// scripts can run without Unity. Nothing is heard, and nothing asks whether a source plays: a source
// keeps its settings, and playing or stopping it changes nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip()
        {
        }

        // Seconds
        public float length { get; private set; }

        // A blank clip lengthSamples / frequency seconds long (the scene builders' way to make clips)
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        float m_Volume = 1f;

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = System.Math.Clamp(value, 0f, 1f); }
        }

        // Nothing is heard and nothing asks whether the source plays: these change nothing here
        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
