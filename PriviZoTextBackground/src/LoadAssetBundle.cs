/*
 * Caches asset bundles loaded from disk, keyed by path, for a few frames and then unloads them.
 * LoadFromFile records each new bundle with a five-frame countdown and starts
 * CheckUnloadAssetBundle if it is not already running. That coroutine decrements every countdown
 * at each end of frame, unloads and drops entries that reach zero, and exits once the list is
 * empty. The list and the running flag are static and shared by all callers.
 */
using UnityEngine;
using System.Collections.Generic;
using LordeMex;
using System.Collections;

namespace PriviZo.TextBackground
{
    internal class LoadAssetBundle
    {
        static List<LoadedAssetBundle> _loadedAssetBundles = new List<LoadedAssetBundle>();
        static bool _taskIsLive = false;
        public static AssetBundle LoadFromFile(string path)
        {
            AssetBundle result = null;

            // A cached entry whose bundle has become null is removed, and the file is loaded again
            // below. A cache hit does not reset the countdown.
            for (int i = 0; i < _loadedAssetBundles.Count; i++)
            {
                if (_loadedAssetBundles[i].path == path)
                {
                    result = _loadedAssetBundles[i].assetBundle;
                    if (result == null)
                    {
                        _loadedAssetBundles.RemoveAt(i);
                    }
                    break;
                }
            }
            if (result == null)
            {
                result = AssetBundle.LoadFromFile(path);
                if (result != null)
                {
                    _loadedAssetBundles.Add(new LoadedAssetBundle()
                    {
                        path = path,
                        assetBundle = result,
                        waitRemoveFrameCount=5,
                    });
                    if (!_taskIsLive)
                    {
                        Task.CreateTask(CheckUnloadAssetBundle(), true);
                    }
                }
            }
            return result;
        }

        static IEnumerator CheckUnloadAssetBundle()
        {
            _taskIsLive = true;
            while (_loadedAssetBundles.Count > 0)
            {
                yield return new WaitForEndOfFrame();
                for (int i = 0; i < _loadedAssetBundles.Count; )
                {
                    // An entry added with 5 reaches 0 at the fifth end of frame and is unloaded
                    // with Unload(false), which keeps assets already loaded from it. The index
                    // advances only when nothing was removed.
                    if ((--_loadedAssetBundles[i].waitRemoveFrameCount) <= 0)
                    {
                        if (_loadedAssetBundles[i].assetBundle != null)
                        {
                            _loadedAssetBundles[i].assetBundle.Unload(false);
                        }
                        _loadedAssetBundles.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }

            _taskIsLive = false;
        }

        class LoadedAssetBundle
        {
            public string path;
            public AssetBundle assetBundle;
            public int waitRemoveFrameCount;
        }
    }
}
