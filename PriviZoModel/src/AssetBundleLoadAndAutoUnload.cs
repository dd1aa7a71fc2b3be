/*
 * Hands out asset bundles by path and unloads each one a few frames after it was loaded, reusing
 * the loaded bundle for repeat requests in the meantime. Load records each new bundle with a frame
 * countdown and starts the checker coroutine when none is running. The checker ticks every
 * countdown at each end of frame and unloads expired entries until the list is empty.
 */
using System.Collections;
using System.Collections.Generic;
using ND3DPPTCommon;
using UnityEngine;

namespace PriviZo.Model
{
    class AssetBundleLoadAndAutoUnload
    {
        class LoadedAssetBundle
        {
            public string path;
            public AssetBundle assetBundle;
            /// <summary>
            /// End-of-frame ticks left before the bundle is unloaded. Load sets this to 5, and
            /// reusing the entry does not reset it.
            /// </summary>
            public int waitRemoveFrameCount; 
        }

        static List<LoadedAssetBundle> _loadedAssetBundles = new List<LoadedAssetBundle>();

        static bool _taskIsLive = false;

        public static AssetBundle Load(string path)
        {
            AssetBundle assetBundle = null;
            for (int i = 0; i < _loadedAssetBundles.Count; i++)
            {
                if(_loadedAssetBundles[i].path == path)
                {
                    assetBundle = _loadedAssetBundles[i].assetBundle;
                    // A cached entry whose bundle has already been destroyed compares equal to
                    // null, so the entry is dropped and the path is loaded again.
                    if (assetBundle == null)
                    {
                        _loadedAssetBundles.RemoveAt(i);
                        break;
                    }
                    break;
                }
            }
            if(assetBundle == null)
            {
                assetBundle = LoadAssetsByAssetBundle.Instance.LoadAB(path);
                if(assetBundle != null)
                {
                    _loadedAssetBundles.Add(new LoadedAssetBundle()
                    {
                        path = path,
                        assetBundle = assetBundle,
                        waitRemoveFrameCount = 5  
                    });
                    if (!_taskIsLive)
                        Task.CreateTask(CheckUnloadAssetBundle(), true);
                }
            }
            return assetBundle;
        }

        static IEnumerator CheckUnloadAssetBundle()
        {
            _taskIsLive = true;
            while (_loadedAssetBundles.Count > 0)
            {
                yield return new WaitForEndOfFrame();
                // The index only advances when nothing was removed, because RemoveAt shifts the
                // next entry into slot i.
                for (int i = 0; i < _loadedAssetBundles.Count;)
                {
                    var item = _loadedAssetBundles[i];
                    if (--item.waitRemoveFrameCount <= 0)
                    {
                        LoadAssetsByAssetBundle.Instance.UnLoadAssets(_loadedAssetBundles[i].path, false);
                        _loadedAssetBundles.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
            // Cleared once the list is empty, so the next Load starts a new checker.
            _taskIsLive = false;
        }
    }
}
