using UnityEngine;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// Helpers for finding and tagging objects in a hierarchy.
    /// </summary>
    public class AppUtility
    {
        /// <summary>
        /// The component on the first object of that name below target, depth first; null when none.
        /// </summary>
        public static T FindDeepChildComp<T>(GameObject target, string childName, bool includeInactive = true) where T : Component
        {
            foreach (Transform child in target.transform)
            {
                if (!includeInactive && !child.gameObject.activeSelf)
                {
                    continue;
                }
                T comp = child.name == childName ? child.GetComponent<T>() : null;
                if (comp == null)
                {
                    comp = FindDeepChildComp<T>(child.gameObject, childName, includeInactive);
                }
                if (comp != null)
                {
                    return comp;
                }
            }
            return null;
        }

        /// <summary>
        /// True when parent is child itself or one of its ancestors.
        /// </summary>
        public static bool IsParent(Transform child, Transform parent)
        {
            for (Transform t = child; t != null; t = t.parent)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        public static void SetGameObjectAllChildTag(Transform root, string tag)
        {
            root.gameObject.tag = tag;
            foreach (Transform child in root)
            {
                SetGameObjectAllChildTag(child, tag);
            }
        }
    }
}
