/*
 * Calls methods on the current Android activity through Unity's JNI wrappers. Each call fetches
 * UnityPlayer.currentActivity again and disposes the class and activity wrappers when it finishes.
 * The two browser openers first store the caller's callback in AndroidEvent.OnBrowserAction, which
 * AndroidReceiver.ResponseBrowser invokes with a non-empty result string.
 */
using System;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Android粗我发送类
    /// </summary>
    class AndroidSender
    {
        private const string _javaClass = "com.unity3d.player.UnityPlayer";
        private const string _activity = "currentActivity";

        public static void OpenBrowser(string fileType, Action<string> callback)
        {
            // Plain assignment replaces any earlier callback, so only the callback from the latest
            // opener call is invoked.
            AndroidEvent.OnBrowserAction = callback;
            SendMsg("ExchangeBrowser", fileType);
        }

        /// <summary>
        /// 打开多类型媒体文件选择器
        /// </summary>
        /// <param name="mimeTypes">类型数组，如v"image/*", "image/x-unknown", "image/bmp" }</param>
        public static void OpenBrowserMulit(string[] mimeTypes, Action<string> callback)
        {
            // A null array logs a warning and returns before the callback is stored, so any
            // earlier callback stays in place.
            if (mimeTypes == null)
            {
                LogHelper.Log("AndroidSender.OpenBrowserMulit mimeTypes is null.", LogHelper.LogType.Warning);
                return;
            }
            AndroidEvent.OnBrowserAction = callback;
            // The managed string array becomes one Java array, passed as the single object
            // argument of the raw JNI call.
            var types = AndroidJNIHelper.ConvertToJNIArray(mimeTypes);
            var mimeTypeJVal = new jvalue[1];
            mimeTypeJVal[0].l = types;
            using (var playerClass = new AndroidJavaClass(_javaClass))
            using (var activity = playerClass.GetStatic<AndroidJavaObject>(_activity))
            {
                IntPtr method = AndroidJNIHelper.GetMethodID(activity.GetRawClass(), "ExchangeBrowserMulti");
                AndroidJNI.CallVoidMethod(activity.GetRawObject(), method, mimeTypeJVal);
            }
        }

        public static void SendMsg(string methodName, params object[] args)
        {
            using (var playerClass = new AndroidJavaClass(_javaClass))
            using (var activity = playerClass.GetStatic<AndroidJavaObject>(_activity))
            {
                activity.Call(methodName, args);
            }
        }

        /// <summary>
        /// Same lookup as the void variant, but returns the Java method's result converted to
        /// ReturnType.
        /// </summary>
        public static ReturnType SendMsg<ReturnType>(string methodName, params object[] args)
        {
            using (var playerClass = new AndroidJavaClass(_javaClass))
            using (var activity = playerClass.GetStatic<AndroidJavaObject>(_activity))
            {
                return activity.Call<ReturnType>(methodName, args);
            }
        }
    }
}
