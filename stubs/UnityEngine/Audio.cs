// Stand-in for the Unity engine's audio: clips, sources and the listener; sounds are printed, not heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        float m_volume = 1f;
        bool m_playing;

        public AudioClip clip;

        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp(value, 0f, 1f); } }

        // Playing lasts until Stop().
        public bool isPlaying { get { return m_playing; } }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { Host.Print("sound: " + (clip != null ? clip.name : "null")); }

        public void Play()
        {
            if (clip == null) return;
            Host.Print("sound: " + clip.name);
            m_playing = true;
        }

        public void Stop() { m_playing = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
