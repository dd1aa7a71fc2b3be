namespace VoiceComponent
{
    /// <summary>
    /// Holds the voice settings that OpenSpeechTool passes to the speech process at start.
    /// </summary>
    public class VoiceCompModule
    {
        private static VoiceCompModule _instance;

        public static VoiceCompModule Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new VoiceCompModule();
                }
                return _instance;
            }
        }

        public VoiceSetting voiceSetting = new VoiceSetting();
    }
}
