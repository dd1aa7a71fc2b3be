/*
 * Static helpers for walking Unity transform hierarchies, toggling active state, parsing hex
 * colours and finding camera view corners. The hierarchy searches either recurse depth first
 * through children or climb parents until a match or the root. No helper keeps state between
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EmojiPanelComponent
{
    public static class Utils
    {
        //查找整个层级对象
        public static Transform FindDeepChild(GameObject _target, string _childName, bool includeInactive = true)
        {
            // Tries a direct child by name first with Transform.Find, then searches each child's
            // subtree in order. With includeInactive false, inactive children and their subtrees
            // are skipped, but a direct Find match is returned whatever its active state.
            Transform resultTrs = null;

            resultTrs = _target.transform.Find(_childName);
            if (resultTrs == null)
            {
                int childCnt = _target.transform.childCount;
                for (int i = 0; i < childCnt; ++i)
                {
                    Transform child = _target.transform.GetChild(i);
                    if (includeInactive || child.gameObject.activeSelf == true)
                    {
                        resultTrs = FindDeepChild(child.gameObject, _childName, includeInactive);
                        if (resultTrs != null)
                            return resultTrs;
                    }
                }
            }

            return resultTrs;
        }

        public static Color HexToColor(string hex)
        {
            // Every leading # is trimmed, then six hex digits are read and alpha is set to 255, so
            // "#FF8000" gives opaque 255, 128, 0. Fewer digits make Substring throw, invalid
            // digits make byte.Parse throw, and extra characters are ignored.
            hex = hex.TrimStart('#');
            //RGB
            byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

            return new Color32(r, g, b, 255);
        }

        // 查找对象上面的组件，如果对象上没用此component，则返回null
        public static T FindDeepChildComp<T>(GameObject _target, string _childName, bool includeInactive = true)
            where T : Component
        {
            // Returns null both when no child has the name and when the first match lacks T.
            Transform tmpTrans = FindDeepChild(_target, _childName, true);
            if (tmpTrans != null)
                return tmpTrans.gameObject.GetComponent<T>();
            else
                return null;
        }

        // 查找对象上面的组件，如果对象上没用此component，则返回null
        public static T FindDeepChildCompSys<T>(GameObject _target, bool includeInactive = true)
            where T : Component
        {
            if (_target == null)
            {
                return null;
            }

            return _target.transform.GetComponentInChildren<T>(includeInactive);
        }

        // 查找对象上面的组件，如果对象上没用此component，则递归查找父对象，知道底层
        public static T GetComponentInParent<T>(GameObject obj)
            where T : Component
        {
            T resCom = null;

            // Climbs one parent per recursive call and returns null past the root; obj must not be
            // null.
            resCom = obj.GetComponent<T>();
            if (resCom == null)
            {
                Transform parTrans = obj.transform.parent;
                if (parTrans != null)
                    resCom = GetComponentInParent<T>(parTrans.gameObject);
            }

            return resCom;
        }

        // 查找对象上面的组件，如果对象上没用此component，则递归查找父对象，知道底层
        public static T GetComponentInParentDeep<T>(Transform target) where T : Component
        {
            if (target == null)
            {
                return null;
            }
            T com = target.GetComponent<T>();
            if (com == null)
            {
                // The loop body is empty: the iterator clause reads T on tr and then moves up, and
                // the condition stops at the first parent holding T or past the root.
                for (Transform tr = target.parent; tr != null && com == null; com = tr.GetComponent<T>(), tr = tr.parent)
                {

                }
            }
            return com;
        }
        
        // 获取对象自身及其所有父对象上面的所有组件
        public static T[] GetComponentsInParentDeep<T>(Transform target) where T : Component
        {

            if (target == null)
            {
                return null;
            }
            // Starts with the target's own components and appends each ancestor's, nearest first.
            // For example, 1 component on the target and 2 on its parent give a 3-element array;
            // with none anywhere, the result is empty.
            T[] coms = target.GetComponents<T>();
            for (Transform tr = target.parent; tr != null; tr = tr.parent)
            {
                T[] tC = tr.GetComponents<T>();
                if (tC.Length > 0)
                {
                    int origLength = coms.Length;
                    System.Array.Resize(ref coms, coms.Length + tC.Length);
                    tC.CopyTo(coms, origLength);
                }

            }

            return coms;
        }

        // 设置活动状态
        public static bool SetActive(Component com, bool active = true)
        {
            // Returns true only when activeSelf actually changed; null or already-matching objects
            // are left alone and give false.
            if (com != null && com.gameObject.activeSelf != active)
            {
                com.gameObject.SetActive(active);
                return true;
            }

            return false;
        }

        // 设置活动状态
        public static bool SetActive(GameObject g, bool active = true)
        {
            if (g != null && g.activeSelf != active)
            {
                g.SetActive(active);
                return true;
            }
            return false;
        }

        // 返回的向量数组，向量构成顺序为
        // 0 -- Top-Left
        // 1 -- Top-Right
        // 2 -- Bottom-Left
        // 3 -- Bottom-Right
        public static Vector3[] GetCorners(Camera theCamera, float distance)
        {
            Vector3[] corners = new Vector3[4];
            // Height and width are half-extents for a perspective camera. With fov 60, distance 10
            // and aspect 1.5, height = 10·tan 30° ≈ 5.77 and width ≈ 8.66.
            var halfFOV = (theCamera.fieldOfView * 0.5f) * Mathf.Deg2Rad; // 半个垂直视角（弧度）
            float aspect = theCamera.aspect;//like 1.37

            float height = distance * Mathf.Tan(halfFOV);    // Values relative to middle
            float width = height * aspect;

            Transform tTransform = theCamera.transform;
            // Each corner starts at the camera, shifts along its right, up and forward axes, and
            // is returned in world space.
            corners[0] = tTransform.position - (tTransform.right * width);
            corners[0] += tTransform.up * height;
            corners[0] += tTransform.forward * distance;

            corners[1] = tTransform.position + (tTransform.right * width);
            corners[1] += tTransform.up * height;
            corners[1] += tTransform.forward * distance;

            corners[2] = tTransform.position - (tTransform.right * width);
            corners[2] -= tTransform.up * height;
            corners[2] += tTransform.forward * distance;

            corners[3] = tTransform.position + (tTransform.right * width);
            corners[3] -= tTransform.up * height;
            corners[3] += tTransform.forward * distance;

            return corners;

        }
    }
}
