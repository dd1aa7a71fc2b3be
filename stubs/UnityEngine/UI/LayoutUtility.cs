// Stand-in for Unity's engine (UnityEngine.dll): LayoutUtility, the min, preferred and flexible sizes of a rect from the
// enabled layout elements on it (the highest layout priority wins; among equals the largest value)
using System;

namespace UnityEngine.UI
{
    public static partial class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect);
        }

        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);
        }

        public static float GetFlexibleSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect);
        }

        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0); }

        public static float GetPreferredWidth(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0), GetLayoutProperty(rect, e => e.preferredWidth, 0));
        }

        public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0); }

        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0); }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0), GetLayoutProperty(rect, e => e.preferredHeight, 0));
        }

        public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0); }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null)
                return 0;
            float value = defaultValue;
            int maxPriority = int.MinValue;
            foreach (var component in rect.GetComponents<Component>())
            {
                var element = component as ILayoutElement;
                if (element == null || (component is Behaviour && !((Behaviour)component).isActiveAndEnabled))
                    continue;
                int priority = element.layoutPriority;
                if (priority < maxPriority)
                    continue;
                float prop = property(element);
                if (prop < 0)
                    continue;
                if (priority > maxPriority)
                {
                    value = prop;
                    maxPriority = priority;
                }
                else if (prop > value)
                    value = prop;
            }
            return value;
        }

        internal static float Axis(Vector2 v, int axis)
        {
            return axis == 0 ? v.x : v.y;
        }
    }
}
