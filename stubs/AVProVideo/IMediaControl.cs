// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo): the playback controls of a player (MediaPlayer.Control).
namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        void Play();

        void Pause();

        void Stop();

        void Rewind();

        void Seek(float timeMs);

        void SetLooping(bool looping);

        void SetVolume(float volume);

        float GetVolume();

        float GetCurrentTimeMs();

        bool IsPlaying();
    }
}
