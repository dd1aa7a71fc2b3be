using System.Collections.Generic;
using UnityEngine;

namespace _3DPPT_IMAGE
{
    /// <summary>
    /// Loads prefabs from asset bundles, keeping each bundle open after its first load, since a
    /// bundle that is loaded cannot be loaded again.
    /// </summary>
    public static class LoadAB
    {
        private static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// Null when the bundle cannot be read or holds no such prefab.
        /// </summary>
        public static GameObject GetPrefabFromAB(string abPath, string assetName)
        {
            AssetBundle bundle;
            if (!bundles.TryGetValue(abPath, out bundle) || bundle == null)
            {
                bundle = AssetBundle.LoadFromFile(abPath);
                bundles[abPath] = bundle;
            }
            if (bundle == null)
            {
                Debug.LogError("## Uni Output ## cls:LoadAB func:GetPrefabFromAB info: load ab failed " + abPath);
                return null;
            }
            return bundle.LoadAsset<GameObject>(assetName);
        }
    }
}
