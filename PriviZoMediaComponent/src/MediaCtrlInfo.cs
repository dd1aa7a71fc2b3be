using PriviZo.AssetBundleDownloader;
using PriviZo.DataModel.ModelHandle;
using UnityEngine;

namespace PriviZo.MediaComponent
{
#if false // MEDIA_MODE stands twice in this namespace; the copy built is MediaEnums.cs's, whose members the player uses
    /// <summary>
    /// 视频播放模式
    /// </summary>
    public enum MEDIA_MODE
    {
        /// <summary>
        /// 停在第一帧
        /// </summary>
        STOP_FIRSTFRAME,
        /// <summary>
        /// 图片形式
        /// </summary>
        IMAGE,
        /// <summary>
        /// 快照缓存形式
        /// </summary>
        SNAPSHORTIMG,
    }
#endif
    /// <summary>
    /// Settings holder that copies a video item's playback options to and from an ItemDataVideo.
    /// </summary>
    public class MediaCtrlInfo
    {
        public MEDIA_MODE mediaMode = MEDIA_MODE.STOP_FIRSTFRAME;
        public PLAYING_MODE PlayingMode = PLAYING_MODE.IN_GAME;
        public PLAYING_SETTING StartSetting = PLAYING_SETTING.CLICK_TO_PLAY;
        public bool bCtrlsHide = false;
        public bool bLoop = false;
        public bool IsSwitchEffect = true;
        public int FullScreenMode = 1;
        public bool bRewindAfterEnding = true;
        public float volumn = 5;
        public int videoStyleID = 0;

        public Vector3 videoInitScale = Vector3.zero;
        public bool bCutMedia = false;

        /// <summary>
        /// 截取视频的开始时间
        /// </summary>
        public float startLocation = 0;
        /// <summary>
        /// 截取视频的结束时间
        /// </summary>
        public float endLocation = 0;
        /// <summary>
        /// 视频的总时长
        /// </summary>
        public float videoDuration = 0;
        public string coverImagePath = string.Empty;
        /// <summary>
        /// A null item is ignored. PlayingMode, videoInitScale and videoDuration are not written to
        /// the item.
        /// </summary>
        public void SaveDataToItem(ItemDataVideo item)
        {
            if(item != null)
            {
                item.MediaMode = mediaMode;
                item.StartSetting = StartSetting;
                item.IsSwitchEffect = IsSwitchEffect;
                item.bCtrlsHide = bCtrlsHide;
                item.bLoop = bLoop;
                item.videoStyleID = videoStyleID;
                item.FullScreenMode = FullScreenMode;
                item.bRewindAfterEnding = bRewindAfterEnding;
                item.volumn = volumn;
                item.bCutMedia = bCutMedia;
                item.coverImagePath = coverImagePath;
                item.startLocation = startLocation;
                item.endLocation = endLocation;
            }
        }
        /// <summary>
        /// Unlike SaveDataToItem, there is no null check, so a null item throws. PlayingMode,
        /// videoInitScale and videoDuration keep their current values.
        /// </summary>
        public void SetDataFromItem(ItemDataVideo item)
        {
            StartSetting = item.StartSetting;
            mediaMode = item.MediaMode;
            FullScreenMode = item.FullScreenMode;
            bLoop = item.bLoop;
            videoStyleID = item.videoStyleID;
            IsSwitchEffect = item.IsSwitchEffect;
            bCtrlsHide = item.bCtrlsHide;
            bRewindAfterEnding = item.bRewindAfterEnding;
            volumn = item.volumn;
            bCutMedia = item.bCutMedia;
            startLocation = item.startLocation;
            endLocation = item.endLocation;
            coverImagePath = item.coverImagePath;
        }
    }
}
