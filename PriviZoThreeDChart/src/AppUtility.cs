using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PriviZo.ThreeDChart
{
    public static class AppUtility
    {
        public static bool IsHoverUI()
        {
            int uiLayer = LayerMask.NameToLayer("UI");
            return GetPointerOverUIObject().Exists(r => r.gameObject.layer == uiLayer);
        }

        public static List<RaycastResult> GetPointerOverUIObject()
        {
            return SylaTec.Tools.GetPointerOverUIObject();
        }

        public static void SetLayer(GameObject obj, int layer, bool includeChildren)
        {
            obj.layer = layer;
            if (includeChildren)
            {
                foreach (Transform child in obj.transform)
                {
                    SetLayer(child.gameObject, layer, true);
                }
            }
        }

        public static void SetActive(GameObject obj, bool active)
        {
            if (obj != null && obj.activeSelf != active)
            {
                obj.SetActive(active);
            }
        }

        public static void SetActive(Component comp, bool active)
        {
            if (comp != null)
            {
                SetActive(comp.gameObject, active);
            }
        }

        /// <summary>
        /// Depth-first: the first child of that name in child order wins; null when none has it.
        /// </summary>
        public static Transform FindDeepChild(GameObject target, string childName)
        {
            foreach (Transform child in target.transform)
            {
                Transform found = child.name == childName ? child : FindDeepChild(child.gameObject, childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The nearest component of that type on the target or its parents, inactive ones included.
        /// </summary>
        public static T GetComponentInParentDeep<T>(this Transform target) where T : Component
        {
            for (Transform t = target; t != null; t = t.parent)
            {
                T comp = t.GetComponent<T>();
                if (comp != null)
                {
                    return comp;
                }
            }
            return null;
        }
    }
}
