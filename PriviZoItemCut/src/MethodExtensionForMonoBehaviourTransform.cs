/*
 * Transform and GameObject helpers for finding descendants by name and for getting or adding
 * components; the component finder builds on the deep search.
 */
using UnityEngine;
using PriviZo.ItemCut;

namespace PriviZo.ItemCut
{
    internal static class MethodExtensionForMonoBehaviourTransform
    {
        /// <summary>
        /// Tries Transform.Find at each level first, then goes depth-first through the children in
        /// order and returns the first match, or null if none is found. With includeInactive false,
        /// the descent skips the subtrees of inactive children, but the Find call at each level is
        /// not filtered.
        /// </summary>
        public static Transform FindDeepChild(this Transform target, string childName, bool includeInactive = true)
        {
            Transform resultTrs = null;
            resultTrs = target.Find(childName);

            if (resultTrs == null)
            { 
                foreach (Transform trs in target)
                {
                    if (includeInactive == false && !trs.gameObject.activeSelf)
                        continue;

                    resultTrs = trs.FindDeepChild(childName, includeInactive);
                    if (resultTrs != null)
                        return resultTrs;
                }
            }
            return resultTrs;
        }

        public static T FindDeepChildComponent<T>(this Transform target, string childName, bool includeInactive = true) where T : Component
        {
            Transform resultTrs = FindDeepChild(target,childName,includeInactive);
            // Null when no child matches; otherwise whatever GetComponent returns, which may
            // itself be null.
            return resultTrs == null ? null : resultTrs.gameObject.GetComponent<T>();
        }

        public static T GetOrAddComponent<T>(this GameObject obj) where T : Component
        {
            T result = obj.GetComponent<T>();
            if (result == null)
            {
                result = obj.AddComponent<T>();
            }
            return result;
        }

        public static T GetOrAddComponent<T>(this Transform tran) where T : Component
        {
            T result = tran.GetComponent<T>();
            if (result == null)
            {
                result = tran.gameObject.AddComponent<T>();
            }
            return result;
        }

		/// <summary>
		/// Always adds a new component, even if one of that type is already present.
		/// </summary>
		public static T AddComponent<T>(this Transform tran) where T : Component
		{
			return tran.gameObject.AddComponent<T>();
		}

    }
}
