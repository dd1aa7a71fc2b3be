/*
 * Loads assets out of asset bundles on disk through one lazily created shared instance, keyed by
 * bundle file path. LoadAseets opens a bundle through LoadAB, which counts each open per path. It
 * then pulls one asset by name and drops that count through UnLoadAssets, so the bundle is
 * unloaded once nothing holds it. Release unloads any bundles still open, together with their
 * loaded assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvvoTix.MicroBlog
{
    /// <summary>
    /// 封装的通过ab包资源加载模块的类。
    /// </summary>
    class LoadAssetsByAssetBundle
    {
        /// <summary>
        /// 静态实例对象
        /// </summary>
        private static LoadAssetsByAssetBundle _instance;

        /// <summary>
        /// Created on first access; Release sets the backing field back to null, so the next access
        /// builds a fresh instance with empty dictionaries.
        /// </summary>
        public static LoadAssetsByAssetBundle Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LoadAssetsByAssetBundle();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Open bundles keyed by the path given to LoadAB; _dicDependencies holds how many loads
        /// currently use each path.
        /// </summary>
        private Dictionary<string, AssetBundle> _dicAssetBundle = new Dictionary<string, AssetBundle>();
        private Dictionary<string, int> _dicDependencies = new Dictionary<string, int>();

        public LoadAssetsByAssetBundle()
        {
            Init();
        }

        private void Init()
        {
            Addlistener();
        }

        private void Addlistener()
        {
        }

        private void RemoveListener()
        {
        }

        private void OnApplicationQuit()
        {
            RemoveListener();
            Release();
        }

        public void Release()
        {
            if (_instance == null)
            {
                return;
            }
            if (_instance != null)
            {
                if (_dicAssetBundle != null)
                {
                    foreach (var value in _dicAssetBundle.Values)
                    {
                        if (value != null)
                        {
                            value.Unload(true);
                        }
                    }
                }
                _instance = null;
            }
        }

        /// <summary>
        /// Repeat calls for the same path reuse the cached bundle and raise its count: the first
        /// call stores 1, a second makes it 2. Each call needs one matching UnLoadAssets before the
        /// bundle is freed.
        /// </summary>
        public AssetBundle LoadAB(string abPath)
        {
            if (_dicAssetBundle.ContainsKey(abPath))
            {
                _dicDependencies[abPath]++;
                return _dicAssetBundle[abPath];
            }
            _dicDependencies[abPath] = 1;
            _dicAssetBundle[abPath] = AssetBundle.LoadFromFile(abPath);
            return _dicAssetBundle[abPath];
        }

        public string CutOutRealName(string str)
        {
            if (!str.Contains("/")) return str;
            // Keeps the text after the last slash, so "ui/panels/DlgMbPreviewImgPanel" gives
            // "DlgMbPreviewImgPanel"; a name without a slash comes back unchanged.
            return str.Substring(str.LastIndexOf('/') + 1);
        }

        public T LoadAseets<T>(string abName, string _path) where T : UnityEngine.Object
        {
            string resName = CutOutRealName(_path);            
            string abPath = abName;
            LoadAB(abPath);
            if (_dicAssetBundle.ContainsKey(abPath) && _dicAssetBundle[abPath] != null)
            {
                var obj = _dicAssetBundle[abPath].LoadAsset<T>(resName);
                // Releases the count taken by LoadAB above; obj stays usable because UnLoadAssets
                // unloads with false.
                UnLoadAssets(abName);
                return obj;
            }
            else
            {
                Debug.LogError("ab包或里面资源不存在" + abName);
            }

            return null;
        }

        private void UnLoadAssets(string abName)
        {
            if (_dicDependencies.ContainsKey(abName))
            {
                _dicDependencies[abName]--;
                // Only at zero is the bundle dropped from both dictionaries, so a later LoadAB
                // reopens it from disk.
                if (_dicDependencies[abName] == 0)
                {
                    if (_dicAssetBundle.ContainsKey(abName))
                    {
                        AssetBundle ab = _dicAssetBundle[abName];
                        _dicAssetBundle.Remove(abName);
                        ab.Unload(false);
                        _dicDependencies.Remove(abName);
                    }
                }
            }
        }
    }
}
