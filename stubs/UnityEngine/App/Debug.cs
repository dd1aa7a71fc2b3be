// Stand-in for Unity's engine (UnityEngine.dll): logging to the console, raising Application.logMessageReceived
using System;

namespace UnityEngine
{
    public static partial class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }

        public static void Log(object message, Object context) { Write(LogType.Log, message); }

        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }

        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogError(object message, Object context) { Write(LogType.Error, message); }

        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            // A finalizer that logs while the program exits finds the console closed; the log goes nowhere.
            if (!Environment.HasShutdownStarted)
                Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.CallLogCallback(text, type);
        }
    }
}
