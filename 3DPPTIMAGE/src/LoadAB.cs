using UnityEngine;

namespace _3DPPT_IMAGE
{
    /// <summary>
    /// Loads prefabs from asset bundles. The bundle is unloaded again without its loaded assets,
    /// so the prefab stays and the bundle can be loaded by the next call.
    /// </summary>
    public static class LoadAB
    {
        /// <summary>
        /// Null when the bundle cannot be read or holds no such prefab.
        /// </summary>
        public static GameObject GetPrefabFromAB(string abPath, string assetName)
        {
            var bundle = AssetBundle.LoadFromFile(abPath);
            if (bundle == null)
            {
                Debug.LogError("## Uni Output ## cls:LoadAB func:GetPrefabFromAB info: load ab failed " + abPath);
                return null;
            }
            var prefab = bundle.LoadAsset<GameObject>(assetName);
            bundle.Unload(false);
            return prefab;
        }
    }
}
