/*
 * Loads local files through Unity's WWW by prefixing each path with a per-platform URL scheme,
 * running the request as a coroutine and reporting progress while it runs. Every public load
 * method goes through LoadWWW and checks the request's error with CheckWWW. It then turns the
 * response into a bundle's assets, BOM-stripped text or a texture, and passes null to the callback
 * when the request failed.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;


namespace drabeNia.Common
{
    public class LocalLoader : IAssetLoader
    {
        readonly string _fileProtocol;

        public LocalLoader()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    // On iOS the path is used unchanged as the URL.
                    _fileProtocol = "";
                    break;
                case RuntimePlatform.Android:
                    _fileProtocol = "jar:file://";
                    break;
                case RuntimePlatform.WebGLPlayer:
                    _fileProtocol = "file:///";
                    break;
                default:
                    _fileProtocol = "file:///";
                    break;
            }
        }

        /// <summary>
        /// Any non-empty error counts as failure; it is logged as a warning, and the callers then
        /// pass null on.
        /// </summary>
        private bool CheckWWW(WWW www)
        {
            var error = www.error;
            if (!string.IsNullOrEmpty(error))
            {
                Debug.LogWarningFormat("【本地无资源】{0}", error);
                return false;
            }
            return true;
        }

        IEnumerator LoadWWW(string path, Action<WWW> completeCb, Action<float> progressCb = null)
        {
            var www = new WWW(_fileProtocol + path);

            CoroutineHelper.Instance.Repeate(() =>
            {
                progressCb?.Invoke(www.progress);
                return www.isDone;
            }
            , frequence: 0);
            yield return www;

            completeCb?.Invoke(www);
        }

        public void LoadAssetBundle<T>(string resId, Action<T[]> completeCb, Action<float> progressCb = null) where T : UnityEngine.Object
        {
            CoroutineHelper.Start(LoadWWW(resId, (www) =>
            {
                if (CheckWWW(www))
                {
                    var assetBundle = www.assetBundle;
                    var objs = assetBundle.LoadAllAssets<T>();
                    // Unload(false) releases the bundle but keeps the assets just loaded, so objs
                    // stays usable and the same bundle can be loaded again.
                    assetBundle.Unload(false);

                    completeCb?.Invoke(objs);
                }
                else
                {
                    completeCb?.Invoke(null);
                }
            }, progressCb));
        }

        public void LoadText(string resId, Action<string> completeCb, Action<float> progressCb = null)
        {
            CoroutineHelper.Start(LoadWWW(resId, (www) =>
            {
                if (CheckWWW(www))
                {
                    byte[] bts = www.bytes;
                    string txt;
                    // A leading UTF-8 byte order mark is skipped, so a 5-byte file that starts
                    // with one decodes only its last 2 bytes.
                    if (bts.Length >= 3 && bts[0] == 0xef && bts[1] == 0xbb && bts[2] == 0xbf)
                    {
                        txt = Encoding.UTF8.GetString(bts, 3, bts.Length - 3);
                    }
                    else
                    {
                        txt = www.text;
                    }
                    completeCb?.Invoke(txt);
                }
                else
                {
                    completeCb?.Invoke(null);
                }
            }, progressCb));
        }

        public void LoadTexture(string resId, Action<Texture2D> completeCb, Action<float> progressCb = null)
        {
            CoroutineHelper.Start(LoadWWW(resId, (www) =>
            {
                if (CheckWWW(www))
                    completeCb?.Invoke(www.texture);
                else
                    completeCb?.Invoke(null);
            }, progressCb));
        }
    }
}
