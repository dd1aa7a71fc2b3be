using UnityEngine;

namespace Common
{
    /// <summary>
    /// Logs a message with the name of the object that sends it; a null sender logs the message alone.
    /// </summary>
    public static class _Log
    {
        public static void Info(object sender, string msg)
        {
            Debug.Log(Format(sender, msg));
        }

        public static void Error(object sender, string msg)
        {
            Debug.LogError(Format(sender, msg));
        }

        private static string Format(object sender, string msg)
        {
            return sender == null ? msg : string.Format("[{0}] {1}", sender.GetType().Name, msg);
        }
    }
}
