using PriviZo.ActionComponent;

namespace PriviZo.PPTParse
{
    /// <summary>
    /// One animation of a slide: its target element, kind, preset, start, speed, sound and what
    /// the target does after it.
    /// </summary>
    public class AnimData
    {
        public string AnimTargetId;
        public AnimType AnimType;
        public string AnimPresetId;
        public string AnimPresetSubType;
        public string AnimStartType;
        public ActionSpeedType SpeedType;
        public string AnimAudioFilePath;
        public string AnimTo;
        public bool isPlayOverHide;
    }
}
