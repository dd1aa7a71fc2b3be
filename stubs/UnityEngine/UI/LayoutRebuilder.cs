// Stand-in for Unity's engine (UnityEngine.dll): LayoutRebuilder, which lays out a layout root: the widths top down, then
// the heights. At each frame's end (after its destroys, as Unity's canvas update) it lays out again the roots whose inputs changed
// (their children, their own or the children's sizes, their settings); ForceRebuildLayoutImmediate lays one out at once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public partial class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            Rebuild(layoutRoot);
        }

        private static void Rebuild(RectTransform root)
        {
            PerformLayoutControl(root, c => c.SetLayoutHorizontal());
            PerformLayoutControl(root, c => c.SetLayoutVertical());
        }

        private static List<ILayoutController> Controllers(RectTransform rect)
        {
            var found = new List<ILayoutController>();
            foreach (var component in rect.GetComponents<Component>())
                if (component is ILayoutController && (!(component is Behaviour) || ((Behaviour)component).isActiveAndEnabled))
                    found.Add((ILayoutController)component);
            return found;
        }

        // Parents before children, as the children's sizes rest on the parents'; on one rect, what sizes itself first.
        private static void PerformLayoutControl(RectTransform rect, Action<ILayoutController> action)
        {
            if (rect == null || !rect.gameObject.activeInHierarchy)
                return;
            var controllers = Controllers(rect);
            if (controllers.Count == 0)
                return;
            foreach (var c in controllers.Where(c => c is ILayoutSelfController).Concat(controllers.Where(c => !(c is ILayoutSelfController))))
                action(c);
            for (int i = 0; i < rect.childCount; i++)
                PerformLayoutControl(rect.GetChild(i) as RectTransform, action);
        }

        private static bool IsLayoutGroup(Transform t)
        {
            return t is RectTransform && Controllers((RectTransform)t).Any(c => c is ILayoutGroup);
        }

        // The frame's layout pass: each root (a rect with a layout controller, not under a layout group) in hierarchy
        // order, laid out again when what it was laid out from has changed.
        internal static void RebuildChanged()
        {
            var roots = new List<RectTransform>();
            foreach (var behaviour in EngineLoop.s_Behaviours.ToArray())
            {
                if (!(behaviour is ILayoutController) || !behaviour || !behaviour.isActiveAndEnabled || !(behaviour.transform is RectTransform))
                    continue;
                var root = (RectTransform)behaviour.transform;
                while (IsLayoutGroup(root.parent))
                    root = (RectTransform)root.parent;
                if (!roots.Contains(root))
                    roots.Add(root);
            }
            foreach (var root in roots.OrderBy(Depth))
            {
                if (!root || Inputs(root, 17) == root.m_LayoutInputs)
                    continue;
                Rebuild(root);
                root.m_LayoutInputs = Inputs(root, 17);
            }
        }

        private static int Depth(Transform t)
        {
            int depth = 0;
            for (; t.parent != null; t = t.parent)
                depth++;
            return depth;
        }

        // What a layout rests on: the rect's size, its controllers' settings, and its children's order, activity, rects
        // and asked sizes, down through the children that are laid out themselves.
        private static long Inputs(RectTransform rect, long h)
        {
            var controllers = Controllers(rect);
            h = Mix(h, rect.GetHashCode(), rect.rect.width, rect.rect.height, rect.pivot.x, rect.pivot.y);
            foreach (var c in controllers)
            {
                var group = c as LayoutGroup;
                var fitter = c as ContentSizeFitter;
                if (group != null)
                    h = Mix(h, group.LayoutSettings(), group.padding.left, group.padding.right, group.padding.top, group.padding.bottom, (int)group.childAlignment);
                else if (fitter != null)
                    h = Mix(h, (int)fitter.horizontalFit, (int)fitter.verticalFit, LayoutUtility.GetPreferredWidth(rect), LayoutUtility.GetPreferredHeight(rect));
            }
            if (controllers.Count == 0)
                return h;
            for (int i = 0; i < rect.childCount; i++)
            {
                var child = rect.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy)
                    continue;
                var ignorer = child.GetComponent<LayoutElement>();
                h = Mix(h, child.GetHashCode(), child.sizeDelta.x, child.sizeDelta.y, child.anchorMin.x, child.anchorMin.y, child.anchorMax.x, child.anchorMax.y,
                    ignorer != null && ignorer.ignoreLayout ? 1 : 0,
                    LayoutUtility.GetMinWidth(child), LayoutUtility.GetPreferredWidth(child), LayoutUtility.GetFlexibleWidth(child),
                    LayoutUtility.GetMinHeight(child), LayoutUtility.GetPreferredHeight(child), LayoutUtility.GetFlexibleHeight(child));
                h = Inputs(child, h);
            }
            return h;
        }

        private static long Mix(long h, params float[] values)
        {
            foreach (float v in values)
                h = h * 31 + BitConverter.ToInt32(BitConverter.GetBytes(v), 0);
            return h;
        }
    }
}
