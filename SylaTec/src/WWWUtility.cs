using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace SylaTec
{
    /// <summary>
    /// WWW 工具类
    /// </summary>
    public class WWWUtility
    {
        /// <summary>
        /// 从服务器异步加载txt内容
        /// </summary>
        /// <param name="filePath">txt的远程路径</param>
        public static IEnumerator LoadText(string filePath, System.Action<bool,string> callback)
        {
			Debug.LogError (filePath);
            var www = new WWW(filePath);
            // Yielding the WWW object resumes the coroutine once the request has finished.
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                // With a null callback the loaded text is discarded without notice.
                callback?.Invoke(true, www.text);
            }
            else
            {
                LogHelper.Log("WWW load Text file Error: " + www.error + "   " + filePath, LogHelper.LogType.WrongOperation);
                callback?.Invoke(false, string.Empty);
            }
        }

        /// <summary>
        /// 从服务器加载txt内容
        /// </summary>
        /// <param name="filePath">txt服务器路径地址或本地ab资源路径</param>
        /// <returns></returns>
        public static string LoadTextSync(string filePath)
        {
            // A path containing the persistent data folder is read straight from disk. A missing
            // file or a read exception returns an empty string.
            if (filePath.Contains(Application.persistentDataPath))
            {
                try
                {
                    if (System.IO.File.Exists(filePath))
                    {
                        return System.IO.File.ReadAllText(filePath);
                    }
                }
                catch(System.Exception e)
                {                   
                    LogHelper.LogError(e);
                }
            }
            else
            {
                using (var www = new WWW(filePath))
                {
                    // Busy-waits on the calling thread, blocking it for the whole request.
                    while (!www.isDone)
                    { }
                    if (string.IsNullOrEmpty(www.error))
                    {
                        return www.text;
                    }
                    else
                    {
                        LogHelper.Log("WWW load Text file Error: " + www.error + "   " + filePath, LogHelper.LogType.WrongOperation);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 从服务器异步加载Texture内容
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static IEnumerator LoadTexture(string filePath, System.Action<bool,Texture2D> callback)
        {
            var www = new WWW(filePath);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                callback?.Invoke(true,www.texture);
            }
            else
            {
                LogHelper.Log("WWW load Texture2D file Error: " + www.error + "   " + filePath, LogHelper.LogType.WrongOperation);
                // On failure the callback receives false and a null texture.
                callback?.Invoke(false, null);
           }
        }

        /// <summary>
        /// 从服务器加载texture
        /// </summary>
        /// <returns></returns>
        public static Texture2D LoadTextureSync(string filePath)
        {
            using(var www = new WWW(filePath))
            {
                // Same blocking wait as LoadTextSync; the texture is returned from inside the
                // using block.
                while (!www.isDone)
                { }

                if (string.IsNullOrEmpty(www.error))
                {
                    return www.texture;
                }
                else
                {
                    LogHelper.Log("WWW load Texture2D file Error: " + www.error + "   " + filePath, LogHelper.LogType.WrongOperation);
                }
            }
            
            return null;
        }
    }
}
