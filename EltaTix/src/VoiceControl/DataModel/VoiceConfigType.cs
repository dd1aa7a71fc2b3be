/*
 * Two enums: one for the player a voice configuration targets, and one for whether an operation is
 * system-defined or custom.
 */
namespace EltaTix.VoiceControl.DataModel
{
    /// <summary>
    /// 语音配置类型
    /// </summary>
    public enum VoiceConfigType
    {
        PptPlayerOperation,
        MediaPlayerOperation,
        EffectPlayerOperation,
        SoundPlayerOperation,
    }

    /// <summary>
    /// 语音操作类型
    /// </summary>
    public enum VoiceOperationType
    {
        System,
        Custom,
    }
}
