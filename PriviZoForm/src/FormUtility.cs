using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.Form
{
    /// <summary>
    /// 表格用到的图层、标签、查找与资源包读取
    /// </summary>
    public static class FormUtility
    {
        private static readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();

        public static T GetAssetFromAssetBundle<T>(string path, string assetName) where T : Object
        {
            AssetBundle bundle;
            if (!_bundles.TryGetValue(path, out bundle) || bundle == null)
            {
                bundle = AssetBundle.LoadFromFile(path);
                if (bundle == null)
                {
                    return null;
                }
                _bundles[path] = bundle;
            }
            return bundle.LoadAsset<T>(assetName);
        }

        public static void SetLayer(GameObject go, int layer, bool includeChildren)
        {
            ChangeLayer(go.transform, layer, includeChildren);
        }

        public static void ChangeLayer(Transform trans, int layer, bool includeChildren)
        {
            trans.gameObject.layer = layer;
            if (includeChildren)
            {
                foreach (Transform child in trans)
                {
                    ChangeLayer(child, layer, true);
                }
            }
        }

        public static void SetTagAllChildren(GameObject go, string tag)
        {
            go.tag = tag;
            foreach (Transform child in go.transform)
            {
                SetTagAllChildren(child.gameObject, tag);
            }
        }

        /// <summary>
        /// 按名字深度查找子物体；includeInactive 为 false 时跳过未激活的
        /// </summary>
        public static Transform FindDeepChild(GameObject go, string childName, bool includeInactive)
        {
            foreach (Transform child in go.GetComponentsInChildren<Transform>(includeInactive))
            {
                if (child != go.transform && child.name == childName)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// 物体正面（forward 的反方向）朝向相机时为 true
        /// </summary>
        public static bool IsFacedWithCamera(Camera camera, Vector3 forward)
        {
            if (camera == null)
            {
                return true;
            }
            return Vector3.Dot(camera.transform.forward, forward) > 0;
        }

        public static bool CheckMouseIsInPPTItem(RectTransform rect, Vector3 mousePosition)
        {
            return RectTransformUtility.RectangleContainsScreenPoint(rect, mousePosition, FormDisplayManager.Instance.MainCamera);
        }
    }
}
