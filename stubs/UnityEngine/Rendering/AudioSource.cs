// Stand-in for Unity's engine (UnityEngine.dll): an audio source that keeps its state; no sound is played.
namespace UnityEngine
{
    public partial class AudioSource : Behaviour
    {
        bool m_Paused;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            m_Paused = false;
        }

        public void Pause()
        {
            m_Paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = m_Paused;
            m_Paused = false;
        }

        public void Stop()
        {
            isPlaying = false;
            m_Paused = false;
        }
    }
}
