using UnityEngine;

namespace DynamicSkyComponent
{
    /// <summary>
    /// Helpers for the backdrops: finding their parts and measuring the view they cover.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The component on the first object of that name below go, depth first; null when none.
        /// </summary>
        public static T FindDeepChildComp<T>(this GameObject go, string childName, bool includeInactive) where T : Component
        {
            foreach (T comp in go.GetComponentsInChildren<T>(includeInactive))
            {
                if (comp.gameObject != go && comp.name == childName)
                {
                    return comp;
                }
            }
            return null;
        }

        /// <summary>
        /// The corners of the camera's view at a distance in front of it: top left, top right,
        /// bottom left, bottom right.
        /// </summary>
        public static Vector3[] GetCorners(Camera cam, Transform trans, float distance)
        {
            float halfHeight = distance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * cam.aspect;
            Vector3 center = trans.position + trans.forward * distance;
            Vector3 up = trans.up * halfHeight, right = trans.right * halfWidth;
            return new[] { center + up - right, center + up + right, center - up - right, center - up + right };
        }

        public static void SetActive(GameObject go, bool active)
        {
            if (go != null && go.activeSelf != active)
            {
                go.SetActive(active);
            }
        }
    }
}
