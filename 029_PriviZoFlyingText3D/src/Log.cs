using UnityEngine;

namespace PriviZo.FlyingText3D
{
    internal static class Log
    {
        public static void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }
    }
}
