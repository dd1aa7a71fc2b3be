/*
 * Stores a video element's saved settings as plain public fields with defaults, on top of
 * BaseData, and holds no logic of its own.
 */
using PriviZo.DataProvider.BaseData;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// 视频数据: a video element's saved settings, which MediaCtrlInfo copies to and from the player.
    /// </summary>
    public class ItemDataVideo : BaseData
    {
        /// <summary>
        /// VideoPath has no initializer, so it is null until assigned.
        /// </summary>
        public string VideoPath;
        public MEDIA_MODE MediaMode = MEDIA_MODE.STOP_FIRSTFRAME;
        public PLAYING_SETTING StartSetting = PLAYING_SETTING.CLICK_TO_PLAY;
        public bool IsSwitchEffect = true;
        public bool bCtrlsHide = false;
        public bool bLoop = false;
        public bool bRewindAfterEnding = true;
        public bool bHideWithoutPlaying = false;
        public int FullScreenMode = 1;
        public float volumn = 5;
        public int videoStyleID = 0;
        public bool bCutMedia = false;
        /// <summary>
        /// startLocation and endLocation both default to 0, and nothing here checks their range or
        /// that start comes before end.
        /// </summary>
        public float startLocation = 0;
        public float endLocation = 0;
        public string coverImagePath = string.Empty;
    }
}
