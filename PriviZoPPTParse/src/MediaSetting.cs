namespace PriviZo.PPTParse
{
    /// <summary>
    /// How a video or sound of the slide plays.
    /// </summary>
    public class MediaSetting
    {
        public bool isAutoPlay;
        public bool isFullScreen;
        public bool isLoop;
        public bool isLoopPlay;
        public bool isPlayedReturn;
        public bool isHideWithoutPlaying;
        public bool isHideWhilePlay;
        public bool isBackgroundPlay;
        public bool isOverPage;
        public float volume = 1f;
        public string imagePath;
    }
}
