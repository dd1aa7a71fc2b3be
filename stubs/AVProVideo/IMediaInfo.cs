// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo): what a player knows of its open media (MediaPlayer.Info).
namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaInfo
    {
        float GetDurationMs();

        int GetVideoWidth();

        int GetVideoHeight();

        bool HasVideo();

        bool HasAudio();
    }
}
