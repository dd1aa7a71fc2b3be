using UnityEngine;

namespace PriviZo.MobileControl
{
    /// <summary>
    /// 方便在Unity编辑器查看日志
    /// </summary>
    class Logger
    {
        const string LogFormat = "## Uni Output <color=#00FF00>MobileControl</color> ## {0}";

        /// <summary>
        /// Every message is wrapped in LogFormat so this module's lines share one prefix in the
        /// Unity console. Any level other than Warning or Error logs as plain info.
        /// </summary>
        public static void Log(object msg, LogType logType = LogType.Info)
        {
            switch (logType)
            {
                case LogType.Warning: Debug.LogWarningFormat(LogFormat, msg); break;
                case LogType.Error: Debug.LogErrorFormat(LogFormat, msg); break;
                default: Debug.LogFormat(LogFormat, msg); break;
            }
        }

        public static void LogError(object msg)
        {
            Log(msg, LogType.Error);
        }

        public static void LogWarning(object msg)
        {
            Log(msg, LogType.Warning);
        }
    }
}
