namespace ND.PPT.MediaPlayer
{
    /// <summary>
    /// 播放器状态: NONE before a file is loaded, Closed once the player let it go.
    /// </summary>
    public enum MediaPlayStates
    {
        NONE,
        PLAY,
        PAUSE,
        STOP,
        Closed,

        Playing = PLAY,
    }
}
