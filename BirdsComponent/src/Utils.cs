/*
 * Static helpers for Unity objects: finding children or ancestors and their components, parsing
 * hex colours, changing active state only when it differs, and computing the corners of a camera's
 * view at a given distance.
 */
using UnityEngine;
using System;

namespace BirdsComponent {
    public static class Utils {

        /// <summary>
        /// Tries Find on the direct children first, then searches depth-first. Returns the first
        /// match or null.
        /// </summary>
        public static Transform FindDeepChild(
            GameObject _target, string _childName,
            bool includeInactive = true) {
            Transform resultTrs = null;

            // Transform.Find checks the direct children first and also matches inactive ones. Only
            // then does the loop go down each child's subtree in order and return the first hit,
            // so includeInactive only limits which subtrees are entered.
            resultTrs = _target.transform.Find(_childName);
            if (resultTrs == null) {
                var childCount = _target.transform.childCount;
                for (int i = 0; i < childCount; i++) {
                    var trs = _target.transform.GetChild(i);
                    if (!includeInactive && !trs.gameObject.activeSelf) {
                        continue;
                    }

                    resultTrs = FindDeepChild(trs.gameObject, _childName, includeInactive);
                    if (resultTrs != null) {
                        return resultTrs;
                    }
                }
            }
            return resultTrs;
        }

        /// <summary>
        /// e.g. "#FF8000" gives bytes 255, 128 and 0 with alpha 255, which the Color conversion
        /// turns into 1, about 0.5 and 0. Fewer than six hex digits throw, and digits after the
        /// sixth are ignored.
        /// </summary>
        public static Color HexToColor(string hex) {
            hex = hex.TrimStart('#');
            var r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            var g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            var b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            return new Color32(r, g, b, 255);
        }

        public static T FindDeepChildComp<T>(
            GameObject _target, string _childName, bool includeInactive = true)
            where T : UnityEngine.Component {
            Transform resultTrs = FindDeepChild(_target, _childName);
            if (resultTrs != null) {
                // The component is looked up only on the found object, not on its children; a name
                // that is not found gives null.
                return resultTrs.gameObject.GetComponent<T>();
            } else {
                return null;
            }
        }

        public static T FindDeepChildCompSys<T>(
            GameObject _target, bool includeInactive = true)
            where T : UnityEngine.Component {
            if (_target == null) {
                return null;
            }

            // GetComponentInChildren checks the target itself and then its descendants.
            return _target.transform.GetComponentInChildren<T>(includeInactive);
        }

        public static T GetComponentInParent<T>(GameObject obj) where T : UnityEngine.Component {
            T comp = null;
            // Checks obj first, then climbs one parent per recursive call, returning the nearest
            // match, or null past the root.
            comp = obj.GetComponent<T>();

            if (comp == null) {
                Transform parent = obj.transform.parent;

                if (parent != null) {
                    comp = GetComponentInParent<T>(parent.gameObject);
                }
            }

            return comp;
        }

        public static T GetComponentInParentDeep<T>(Transform target) where T : UnityEngine.Component {
            if (target == null) return null;

            T retComponent = target.GetComponent<T>();

            if (null == retComponent) {
                // The loop body is empty: the update reads p's component and then moves p up, and
                // the test stops at the first match or past the root. For target → A → B, A is
                // checked, then B, and the search ends with p null.
                for (var p = target.parent; p != null && null == retComponent; retComponent = p.GetComponent<T>(), p = p.parent) { }
            }

            return retComponent;
        }
        public static T[] GetComponentsInParentDeep<T>(Transform target) where T : UnityEngine.Component {
            if (target == null) return null;

            // The target's components come first, then each ancestor's going up. With one on the
            // target and two on the parent, the result has length 3, with the parent's at indices
            // 1 and 2.
            T[] retComponents = target.GetComponents<T>();
            for (var p = target.parent; p != null; p = p.parent) {
                var parentComponents = p.GetComponents<T>();
                if (parentComponents.Length == 0) continue;

                var idx = retComponents.Length;
                Array.Resize(ref retComponents, retComponents.Length + parentComponents.Length);

                parentComponents.CopyTo(retComponents, idx);
            }
            return retComponents;
        }


        /// <summary>
        /// 激活物品(不要用SetActive,用这个方法)
        /// </summary>
        /// <param name="com"></param>
        /// <param name="active"></param>
        public static bool SetActive(Component com, bool active = true) {
            // Returns true only when the state actually changed; null, or an object already in
            // that state, gives false. activeSelf is compared, not activeInHierarchy.
            if (com != null && com.gameObject.activeSelf != active) {
                com.gameObject.SetActive(active);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 激活物品
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="active"></param>
        public static bool SetActive(GameObject g, bool active = true) {
            if (g != null && g.activeSelf != active) {
                g.SetActive(active);
                return true;
            }
            return false;
        }

        public static Vector3[] GetCorners(Camera theCamera, float distance) {
            Vector3[] corners = new Vector3[4];  // order is left/top, right/top, left/bottom, right/bottom as seen from the camera.

            // fieldOfView is the vertical angle, and height and width are half-extents. With 60
            // degrees and distance 10, height is 10·tan 30° ≈ 5.77, and with aspect 16:9 width ≈
            // 10.26.
            float halfFOV = (theCamera.fieldOfView * 0.5f) * Mathf.Deg2Rad;
            float aspect = theCamera.aspect;

            float height = distance * Mathf.Tan(halfFOV);
            float width = height * aspect;

            var trans = theCamera.transform;
            // Each corner starts at the camera, moves sideways by width, up or down by height,
            // then forward by distance, all along the camera's own axes.
            corners[0] = trans.position - (trans.right * width);
            corners[0] += (trans.up * height);
            corners[0] += (trans.forward * distance);

            corners[1] = trans.position + (trans.right * width);
            corners[1] += (trans.up * height);
            corners[1] += (trans.forward * distance);

            corners[2] = trans.position - (trans.right * width);
            corners[2] -= (trans.up * height);
            corners[2] += (trans.forward * distance);

            corners[3] = trans.position + (trans.right * width);
            corners[3] -= (trans.up * height);
            corners[3] += (trans.forward * distance);

            return corners;
        }

    }
}
