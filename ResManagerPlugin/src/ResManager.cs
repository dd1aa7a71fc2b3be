using System;
using System.Collections.Generic;
using UnityEngine;

namespace ResManagerPlugin
{
    /// <summary>
    /// Loads assets by key from asset bundles; each bundle is opened once and kept open.
    /// </summary>
    public static class ResManager
    {
        private static readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// Returns null when the bundle cannot be opened or holds no asset of that key.
        /// </summary>
        public static ResUnit Load(string abPath, string abName, string key)
        {
            AssetBundle bundle;
            string path = abPath + abName;
            if (!_bundles.TryGetValue(path, out bundle) || bundle == null)
            {
                bundle = AssetBundle.LoadFromFile(path);
                if (bundle == null)
                    return null;
                _bundles[path] = bundle;
            }
            var obj = bundle.LoadAsset(key);
            return obj == null ? null : new ResUnit { Key = key, ResObj = obj };
        }

        /// <summary>
        /// Calls back with status 1 and the unit when an asset of type T is found, else with 0 and null.
        /// </summary>
        public static void AsyncLoadAssetByKey<T>(string key, string abPath, string abName, Action<int, ResUnit> callback) where T : UnityEngine.Object
        {
            var unit = Load(abPath, abName, key);
            if (unit != null && unit.ResObj is T)
                callback?.Invoke(1, unit);
            else
                callback?.Invoke(0, null);
        }
    }
}
