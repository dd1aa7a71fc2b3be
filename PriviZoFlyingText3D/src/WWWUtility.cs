using System;
using System.Collections;

using UnityEngine;

namespace PriviZo.FlyingText3D
{
	internal class  WWWUtility
    {
        public static IEnumerator LoadText(string filePath, Action<bool, string> callback)
        {
            Debug.LogError(filePath);
            WWW www = new WWW(filePath);

            // Yielding the WWW suspends the coroutine until the download finishes.
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                // The callback receives (true, text) on success and (false, empty string) on
                // failure; a null callback is skipped.
                callback?.Invoke(true, www.text);
            }
            else
            {
                LogHelper.Log("Load WWW file Error: " + www.error + "   " + filePath,
                    LogHelper.LogType.Exception);
                callback?.Invoke(false, string.Empty);
            }
        }

        public static string LoadTextSync(string filePath)
        {
            // The using block disposes the WWW once the result has been read.
            using (WWW www = new WWW(filePath))
            {
                // MoveNext keeps returning true while the request is pending, so this empty loop
                // blocks the calling thread until the request completes.
                while (www.MoveNext())
                {
                }

                if (string.IsNullOrEmpty(www.error))
                {
                    return www.text;
                }
                else
                {
                    LogHelper.Log("Load WWW file Error: " + www.error + "   " + filePath,
                        LogHelper.LogType.Exception);
                }
            }

            // Reached only on failure, so an empty result means either an error or an empty file.
            return string.Empty;
        }

        public static IEnumerator LoadTexture(string filePath, Action<bool, Texture2D> callback)
        {
            WWW www = new WWW(filePath);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                // On failure the callback gets false and a null texture instead.
                callback?.Invoke(true, www.texture);
            }
            else
            {
                LogHelper.Log("Load WWW file Error: " + www.error + "   " + filePath,
                    LogHelper.LogType.Exception);
                callback?.Invoke(false, null);
            }
        }

        public static Texture2D LoadTextureSync(string filePath)
        {
            using (WWW www = new WWW(filePath))
            {
                while (www.MoveNext())
                {
                }

                if (string.IsNullOrEmpty(www.error))
                {
                    return www.texture;
                }
                else
                {
                    LogHelper.Log("Load WWW file Error: " + www.error + "   " + filePath,
                        LogHelper.LogType.Exception);
                }
            }

            // Returned only after a logged error.
            return null;
        }

        public static AudioClip LoadAudioSync(string filePath)
        {
            using (WWW www = new WWW(filePath))
            {
                while (www.MoveNext())
                {
                }

                if (string.IsNullOrEmpty(www.error))
                {
                    // The false argument asks for a 2D, not a 3D, clip.
                    return www.GetAudioClip(false);
                }
                else
                {
                    LogHelper.Log("Load WWW file Error: " + www.error + "   " + filePath,
                        LogHelper.LogType.Exception);
                }
            }

            return null;
        }
    }
}
