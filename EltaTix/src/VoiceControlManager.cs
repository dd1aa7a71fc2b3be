namespace EltaTix
{
    /// <summary>
    /// 语音控制：the hosted speech tool
    /// </summary>
    public static class VoiceControlManager
    {
        public static void StopControl()
        {
            VoiceComponent.ExternalExeModule.Instance.CloseSpeechTool();
        }
    }
}
