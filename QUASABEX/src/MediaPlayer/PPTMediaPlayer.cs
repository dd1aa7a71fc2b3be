namespace QUASABEX.MediaPlayer
{
    /// <summary>
    /// ND's PPTMediaPlayer under the name the guides' views use.
    /// </summary>
    public class PPTMediaPlayer : ND.PPT.MediaPlayer.PPTMediaPlayer
    {
    }
}
