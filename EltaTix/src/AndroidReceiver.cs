/*
 * Holds one static browser callback and a component that survives scene loads. ResponseBrowser
 * logs each incoming string and passes it to that callback only when it is non-empty.
 */
using System;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Android事件
    /// </summary>
    class AndroidEvent
    {
        public static Action<string> OnBrowserAction;
    }

    /// <summary>
    /// Android广播消息接收器类
    /// </summary>
    class AndroidReceiver : MonoBehaviour
    {
        private void Start()
        {
            DontDestroyOnLoad(this);
        }

        // responseBrowser
        private void ResponseBrowser(string msg)
        {
            Debug.Log("AndroidReceiver.ResponseBrowser: " + msg);
            if (string.IsNullOrEmpty(msg)==false)
            {
                AndroidEvent.OnBrowserAction?.Invoke(msg);
            }
        }
    }
}
