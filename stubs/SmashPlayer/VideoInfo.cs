// Stand-in for SmashPlayer (SmashPlayer.Src.Core.Video): a video stream's picture size.
namespace SmashPlayer.Src.Core.Video
{
    public struct VideoInfo
    {
        public int width;
        public int height;
    }
}
