namespace ND.PPT.MediaPlayer
{
    /// <summary>
    /// 媒体信息: pixel size, duration in milliseconds and the kinds of tracks of the loaded file.
    /// </summary>
    public class MediaInfo
    {
        public float videoWidth;
        public float videoHeight;
        public float duration;
        public bool hasVideo;
        public bool hasAudio;

        public SmashPlayer.Src.Core.Video.VideoInfo videoInfo
        {
            get { return new SmashPlayer.Src.Core.Video.VideoInfo { width = (int)videoWidth, height = (int)videoHeight }; }
        }
    }
}
