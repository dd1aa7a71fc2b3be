using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GarreLor
{
    /// <summary>
    /// Prefabs of the plug-ins, for the UI framework.
    /// </summary>
    public partial class ResFactory
    {
        private static readonly Dictionary<string, AssetBundle> m_Bundles = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// A prefab from a plug-in's asset bundle, StreamingAssets/ThirdPlugins/&lt;module&gt;/&lt;name&gt;.ab.
        /// </summary>
        public static GameObject LoadThirdPluginsRes(string moduleName, string resourceName)
        {
            return LoadThirdPluginsRes("ThirdPlugins/" + moduleName + "/" + resourceName);
        }

        /// <summary>
        /// A prefab by path: from the asset bundle "&lt;path&gt;.ab" under StreamingAssets when there
        /// is one (the asset named like the file), else from Resources.
        /// </summary>
        public static GameObject LoadThirdPluginsRes(string path)
        {
            string bundlePath = Path.Combine(Application.streamingAssetsPath, path + ".ab");
            if (!File.Exists(bundlePath))
            {
                return Resources.Load<GameObject>(path);
            }
            AssetBundle bundle;
            if (!m_Bundles.TryGetValue(bundlePath, out bundle))
            {
                bundle = AssetBundle.LoadFromFile(bundlePath);
                m_Bundles[bundlePath] = bundle;
            }
            return bundle == null ? null : bundle.LoadAsset<GameObject>(Path.GetFileName(path));
        }
    }
}
