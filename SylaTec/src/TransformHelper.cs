using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SylaTec
{
    /// <summary>
    /// Finds a view's parts by path and binds their callbacks; places a UI element over another.
    /// </summary>
    public static class TransformHelper
    {
        /// <summary>
        /// The component T on the child at path under parent; null when the child or the
        /// component is missing.
        /// </summary>
        public static T FindComponent<T>(Transform parent, string path) where T : Component
        {
            if (parent == null)
            {
                return null;
            }
            Transform child = string.IsNullOrEmpty(path) ? parent : parent.Find(path);
            return child == null ? null : child.GetComponent<T>();
        }

        /// <summary>
        /// As FindComponent, and adds onClick to the button's click.
        /// </summary>
        public static T FindComponent<T>(Transform parent, string path, UnityAction onClick) where T : Component
        {
            T component = FindComponent<T>(parent, path);
            Button button = component as Button;
            if (button != null && onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return component;
        }

        /// <summary>
        /// As FindComponent, and adds onValueChanged to the toggle's value change.
        /// </summary>
        public static T FindComponent<T>(Transform parent, string path, UnityAction<bool> onValueChanged) where T : Component
        {
            T component = FindComponent<T>(parent, path);
            Toggle toggle = component as Toggle;
            if (toggle != null && onValueChanged != null)
            {
                toggle.onValueChanged.AddListener(onValueChanged);
            }
            return component;
        }

        /// <summary>
        /// Puts ui's pivot on the point of target at pivot (both under the same UI camera), and
        /// gives ui target's size when matchSize. False when either is missing.
        /// </summary>
        public static bool MoveUIToTargetPos(Camera uiCamera, RectTransform ui, RectTransform target, Vector2 pivot, bool matchSize)
        {
            if (ui == null || target == null)
            {
                return false;
            }
            Rect rect = target.rect;
            Vector3 local = new Vector3((pivot.x - target.pivot.x) * rect.width, (pivot.y - target.pivot.y) * rect.height, 0f);
            ui.pivot = pivot;
            ui.position = target.TransformPoint(local);
            if (matchSize)
            {
                ui.sizeDelta = new Vector2(rect.width, rect.height);
            }
            return true;
        }
    }
}
