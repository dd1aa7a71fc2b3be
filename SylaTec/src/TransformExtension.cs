using UnityEngine;
using UnityEngine.Events;

namespace SylaTec
{
    // TransformHelper's lookups called on the transform itself (transform.FindComponent<T>(path)).
    public static class TransformExtension
    {
        public static T FindComponent<T>(this Transform parent, string path) where T : Component
        {
            return TransformHelper.FindComponent<T>(parent, path);
        }

        public static T FindComponent<T>(this Transform parent, string path, UnityAction onClick) where T : Component
        {
            return TransformHelper.FindComponent<T>(parent, path, onClick);
        }

        public static T FindComponent<T>(this Transform parent, string path, UnityAction<bool> onValueChanged) where T : Component
        {
            return TransformHelper.FindComponent<T>(parent, path, onValueChanged);
        }
    }
}
