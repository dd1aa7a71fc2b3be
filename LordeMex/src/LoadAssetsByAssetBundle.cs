using System;
using System.Collections.Generic;
using UnityEngine;

namespace LordeMex
{
    /// <summary>
    /// 通过AB包加载资源：AB包按路径计数打开，计数归零时卸载
    /// </summary>
    public class LoadAssetsByAssetBundle
    {
        private static LoadAssetsByAssetBundle instance;

        public static LoadAssetsByAssetBundle Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LoadAssetsByAssetBundle();
                }
                return instance;
            }
        }

        private readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
        private readonly Dictionary<string, int> counts = new Dictionary<string, int>();

        protected LoadAssetsByAssetBundle()
        {
        }

        /// <summary>
        /// Opens the bundle at abPath, or counts one more user of the open one.
        /// </summary>
        public AssetBundle LoadAB(string abPath)
        {
            AssetBundle bundle;
            if (bundles.TryGetValue(abPath, out bundle))
            {
                counts[abPath]++;
                return bundle;
            }
            bundle = AssetBundle.LoadFromFile(abPath);
            if (bundle != null)
            {
                bundles[abPath] = bundle;
                counts[abPath] = 1;
            }
            return bundle;
        }

        /// <summary>
        /// Counts one user less of the bundle and unloads it when none is left.
        /// </summary>
        public void UnLoadAssets(string abPath, bool unloadAllLoadedObjects)
        {
            int count;
            if (counts.TryGetValue(abPath, out count))
            {
                if (count > 1)
                {
                    counts[abPath] = count - 1;
                    return;
                }
                counts.Remove(abPath);
                bundles[abPath].Unload(unloadAllLoadedObjects);
                bundles.Remove(abPath);
            }
        }

        /// <summary>
        /// Loads one asset; the bundle stays open when keepBundle, else it is unloaded after.
        /// </summary>
        public T LoadAsset<T>(string abPath, string assetName, bool keepBundle = true, bool unloadAllLoadedObjects = false, Action<T> callback = null) where T : UnityEngine.Object
        {
            T asset = null;
            AssetBundle bundle = LoadAB(abPath);
            if (bundle != null)
            {
                asset = bundle.LoadAsset<T>(assetName);
                if (!keepBundle)
                {
                    UnLoadAssets(abPath, unloadAllLoadedObjects);
                }
            }
            if (asset == null)
            {
                Debug.LogError(string.Format("LoadAsset failed: {0} in {1}", assetName, abPath));
            }
            if (callback != null)
            {
                callback(asset);
            }
            return asset;
        }

        public T LoadAssetAndAutoUnload<T>(string abPath, string assetName, bool unloadAllLoadedObjects = false, Action<T> callback = null) where T : UnityEngine.Object
        {
            return LoadAsset(abPath, assetName, false, unloadAllLoadedObjects, callback);
        }

        /// <summary>
        /// Adds to assets each named asset that the bundle holds, then unloads the bundle.
        /// </summary>
        public void LoadAssetListAndAutoUnload<T>(string abPath, List<string> assetNames, ref List<T> assets, bool unloadAllLoadedObjects = false, Action<List<T>> callback = null) where T : UnityEngine.Object
        {
            AssetBundle bundle = LoadAB(abPath);
            if (bundle != null)
            {
                foreach (string assetName in assetNames)
                {
                    T asset = bundle.LoadAsset<T>(assetName);
                    if (asset != null)
                    {
                        assets.Add(asset);
                    }
                }
                UnLoadAssets(abPath, unloadAllLoadedObjects);
            }
            if (callback != null)
            {
                callback(assets);
            }
        }
    }
}
