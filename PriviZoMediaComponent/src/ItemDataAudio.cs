using PriviZo.DataProvider.BaseData;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// 音频数据: an audio element's saved settings.
    /// </summary>
    public class ItemDataAudio : BaseData
    {
        public string fileTitle;
        public bool isCrossPPTPlay = false;
        public bool isHideWhenPlay = false;
        public bool isLoop = false;
        public AudioStartType startType = AudioStartType.click;
        public float volume = 5;
        public float controlTimer = 0;
        // The cut of the audio (seconds from the start) and its icon, as imported.
        public bool bCutAudio = false;
        public float startLocation = 0;
        public float endLocation = 0;
        public string iconPath = string.Empty;
    }
}
