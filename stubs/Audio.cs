// Plain stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioListener), so the game's
// scripts can run without Unity. Nothing is heard: a source plays for its clip's length divided by its
// pitch (game time), then stops unless it loops.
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

        // Run-time state, not copied by Instantiate
        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] float m_PlayEnd;
        [System.NonSerialized] float m_OneShotEnd = float.NegativeInfinity;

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

        // Playing its clip (until the end, or on while looping) or a one-shot, while enabled on an active object
        public bool isPlaying
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                float now = Time.time;
                return (m_Playing && (loop || now < m_PlayEnd)) || now < m_OneShotEnd;
            }
        }

        // Plays the clip from its start (nothing without a clip)
        public void Play()
        {
            m_Playing = clip != null;
            if (m_Playing)
            {
                m_PlayEnd = Time.time + Duration(clip);
            }
        }

        public void Stop()
        {
            m_Playing = false;
            m_OneShotEnd = float.NegativeInfinity;
        }

        // Plays the clip over whatever plays, without changing the source's clip
        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                m_OneShotEnd = System.Math.Max(m_OneShotEnd, Time.time + Duration(clip));
            }
        }

        float Duration(AudioClip c)
        {
            float speed = System.Math.Abs(pitch);
            return speed > 0f ? c.length / speed : float.PositiveInfinity;
        }
    }
}
