// Stand-in for Unity's UnityEngine.AudioSource, AudioClip and AudioListener (engine stand-in): silent; a source plays for its clip's length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Placeholder clips last one second.
        internal float length => 1f;
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        private float m_startTime = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying => clip != null && (loop ? !float.IsNegativeInfinity(m_startTime) : Time.time < m_startTime + clip.length);

        public void Play() => m_startTime = Time.time;
        public void Stop() => m_startTime = float.NegativeInfinity;
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
