/*
 * Loads Unity AssetBundles from files on disk, handing either the bundle itself or all of its
 * assets to caller-supplied callbacks. A single component is created lazily and kept alive across
 * scene loads, and the asynchronous loaders run as coroutines on it, polling their load request
 * once per frame. Every public loader first checks that the file exists and reports a missing file
 * through the optional error callback. The all-assets loaders unload the bundle after the callback
 * returns but keep the loaded objects, while LoadAsset reads one asset from a bundle the caller
 * already holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.IO;
using Object = UnityEngine.Object;

namespace Resource_Load
{
    public class AssetBundleLoader : MonoBehaviour
    {

        /// <summary>
        /// The first access creates a new GameObject named AssetBundleLoader and adds this
        /// component to it; the second null check inside the lock keeps two racing first accesses
        /// from creating two instances.
        /// </summary>
        public static AssetBundleLoader Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            GameObject obj = new GameObject("AssetBundleLoader");
                            _instance = obj.AddComponent<AssetBundleLoader>();
                        }
                    }
                }
                return _instance;
            }
        }
        private static AssetBundleLoader _instance;
        private static object locker = new object();
        Dictionary<string, AssetBundle> _assetDic = new Dictionary<string, AssetBundle>();



        private void Awake()
        {
            // Keeps the singleton across scene loads, so its running coroutines are not cut off
            // and Instance stays valid.
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Passes the loaded AssetBundle itself to callback as an Object and never unloads it. A
        /// missing file is reported synchronously, before any coroutine starts.
        /// </summary>
        public void LoadAssetBundle(string path, UnityAction<Object> callback, UnityAction<string> errorCallback = null)
        {
            if (File.Exists(path))
            {
                StartCoroutine(LoadAssetbundleAsync(path, callback, errorCallback));
            }
            else
            {
                string error = "assetbundle doesn't exist:" + path;
                if (errorCallback != null)
                {
                    errorCallback(error);
                }
            }
            
        }

        /// <summary>
        /// Waits one frame at a time until the file load finishes. A null bundle means loading
        /// failed, and the path is appended to the error message.
        /// </summary>
        IEnumerator LoadAssetbundleAsync(string path, UnityAction<Object> callback, UnityAction<string> errorCallback)
        {
            var createRequest = AssetBundle.LoadFromFileAsync(path);
            while (!createRequest.isDone)
            {
                yield return null;
            }
            var assetBundle = createRequest.assetBundle;
            if (assetBundle != null)
            {
                if (callback != null)
                {
                    callback(assetBundle);
                }
            }
            else
            {
                if (errorCallback != null)
                {
                    errorCallback("AB包加载失败:" + path);
                }
            }
        }

        /// <summary>
        /// Returns null instead of loading when the bundle is null or has no asset with that name;
        /// otherwise it loads the asset synchronously.
        /// </summary>
        public Object LoadAsset(AssetBundle assetbundle, string assetName)
        {
            Object obj = null;
            if (assetbundle!=null && assetbundle.Contains(assetName))
            {
               obj= assetbundle.LoadAsset(assetName);
            }
            return obj;
        }


        public void LoadAllAssetFromAssetBundleAsync(string assetPath, UnityAction<Object[]> callback, UnityAction<string> errorCallback = null)
        {

            if (File.Exists(assetPath))
            {
                StartCoroutine(LoadAllAssetFromABAsync(assetPath, callback, errorCallback));
            }
            else
            {
                string error = "assetbundle doesn't exist:" + assetPath;
                if (errorCallback != null)
                {
                    errorCallback(error);
                }

            }

        }

        IEnumerator LoadAllAssetFromABAsync(string assetPath, UnityAction<Object[]> callback, UnityAction<string> errorCallback)
        {
            var createRequest = AssetBundle.LoadFromFileAsync(assetPath);
            while (!createRequest.isDone)
            {
                yield return null;
            }
            var assetBundle = createRequest.assetBundle;
            if (assetBundle != null)
            {
                // Loads every asset in the bundle asynchronously, again polling once per frame
                // until the request is done.
                var allRequest = assetBundle.LoadAllAssetsAsync();
                while (!allRequest.isDone)
                {
                    yield return null;
                }
                
                if (callback != null)
                {
                    callback(allRequest.allAssets);
                }
                // Runs only after the callback has received the assets. Unload(false) releases the
                // bundle but leaves the returned objects usable, so the same file can be loaded
                // again later.
                assetBundle.Unload(false);
            }
            else
            {
                if (errorCallback != null)
                {
                    errorCallback("AB包加载失败:" + assetPath);
                }
            }
        }

        /// <summary>
        /// Gives the same results as the async version but blocks the calling frame, and the
        /// callbacks run before this method returns.
        /// </summary>
        public void LoadAllAssetFromAssetBundleSync(string assetPath, UnityAction<Object[]> callback, UnityAction<string> errorCallback = null)
        {

            if (File.Exists(assetPath))
            {
                AssetBundle assetBundle = AssetBundle.LoadFromFile(assetPath);
                if (assetBundle != null)
                {
                    Object[] allAssets = assetBundle.LoadAllAssets();
                    if (callback != null)
                    {
                        callback(allAssets);
                    }
                    // Unloads the bundle after the callback has taken the assets, keeping the
                    // loaded objects alive.
                    assetBundle.Unload(false);
                }
                else
                {
                    if (errorCallback != null)
                    {
                        errorCallback("AB包加载失败:" + assetPath);
                    }
                }
            }
            else
            {
                string error = "assetbundle doesn't exist:" + assetPath;
                if (errorCallback != null)
                {
                    errorCallback(error);
                }

            }


        }

    }
}
