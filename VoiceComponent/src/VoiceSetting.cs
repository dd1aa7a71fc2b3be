/*
 * Holds the command strings that SpeechShell sends to the running process, and builds a startup
 * argument string from the microphone flag.
 */
namespace VoiceComponent
{
    public class VoiceSetting
    {
        public static string CMD_MICOPHONE_CLOSE = "1000";
        public static string CMD_MICOPHONE_OPEN = "1001";
        public static string CMD_MICOPHONE_NUM = "1002";
        public bool microPhoneEnable;

        public VoiceSetting()
        {
            microPhoneEnable = true;
        }


        public string GetCmdArgs()
        {
            string cmdArgs = string.Empty;
            string microPhone = CMD_MICOPHONE_OPEN;
            if (!microPhoneEnable)
            {
                microPhone = CMD_MICOPHONE_CLOSE;
            }
            // Example: with the flag false this returns " -microPhoneEnable 1000"; the leading
            // space lets it be appended after other text.
            cmdArgs += " -microPhoneEnable " + microPhone;
            return cmdArgs;
        }
    }
}
