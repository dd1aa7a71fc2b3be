using System.IO;
using UnityEngine;

namespace EltaTix.VoiceControl
{
    /// <summary>
    /// 语音设置：the hosted speech tool (ThirdPlugins/Voice/SpeechTool.exe) shows its own settings
    /// panel; it is started when not running yet.
    /// </summary>
    public static class VoiceSettingProxy
    {
        public static void OpenVoiceSettingPanel()
        {
            var module = VoiceComponent.ExternalExeModule.Instance;
            if (module.SpeechShell != null)
            {
                return;
            }
            string exePath = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/Voice/SpeechTool.exe");
            if (File.Exists(exePath))
            {
                // The process plug-in that starts the tool is loaded first; the editor's release quits it.
                module.Init();
                module.OpenSpeechTool(exePath);
            }
            else
            {
                LogHelper.Log("Voice tool not found: " + exePath);
            }
        }
    }
}
