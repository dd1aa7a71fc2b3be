using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    internal static class Log
    {
        //编辑器在此显示文字模块的提示
        public static event Action<string> Callback;

        public static void LogWarning(string message)
        {
            Debug.LogWarning(message);
            if (Callback != null)
            {
                Callback(message);
            }
        }
    }
}
