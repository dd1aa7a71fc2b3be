/*
 * Fixed spoken phrases used as voice command keywords. Because they are const, their values are
 * compiled into every assembly that uses them, so changing a phrase means rebuilding those
 * callers.
 */
namespace EltaTix.VoiceControl.DataModel
{
    /// <summary>
    /// 语音控制关键字
    /// </summary>
    public static class VoiceControlKeyWord
    {
        public const string PageDown = "下翻一页";
        public const string PageUp = "上翻一页";
        public const string PageJump = "跳转到指定页";
        public const string BeginPlay = "开始放映";
        public const string EndPlay = "结束放映";
        public const string MediaPause = "暂停";
        public const string MediaContinue = "继续播放";
        public const string EffectBegin = "播放开场特效";
        public const string EffectEnd = "播放谢幕特效";
        /// <summary>
        /// The sound keywords come last, after the show, media and effect keywords.
        /// </summary>
        public const string SoundLaughter = "罐头笑声";
        public const string SoundApplause = "欢呼鼓掌";
    }
}
