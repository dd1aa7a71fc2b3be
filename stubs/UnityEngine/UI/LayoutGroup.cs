// Stand-in for Unity's engine (UnityEngine.dll): LayoutGroup, the base of the layouts that place their active children
// (those not ignoring layout) in their own rect, with its padding and child alignment, as Unity's does
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        private RectOffset m_Padding = new RectOffset();
        private TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        // The sizes the children ask for, per axis (0 horizontal, 1 vertical), from the last calculation.
        private readonly float[] m_TotalMinSize = new float[2];
        private readonly float[] m_TotalPreferredSize = new float[2];
        private readonly float[] m_TotalFlexibleSize = new float[2];

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }

        protected RectTransform rectTransform { get { return (RectTransform)transform; } }

        // The active children that do not ignore layout, as Unity lays them out.
        protected List<RectTransform> rectChildren
        {
            get
            {
                var children = new List<RectTransform>();
                var rect = (RectTransform)transform;
                for (int i = 0; i < rect.childCount; i++)
                {
                    var child = rect.GetChild(i) as RectTransform;
                    if (child == null || !child.gameObject.activeInHierarchy)
                        continue;
                    var ignorer = child.GetComponent<LayoutElement>();
                    if (ignorer == null || !ignorer.ignoreLayout || !ignorer.enabled)
                        children.Add(child);
                }
                return children;
            }
        }

        public virtual void CalculateLayoutInputHorizontal() { SetLayoutInputForAxis(padding.horizontal, padding.horizontal, -1, 0); }

        public virtual void CalculateLayoutInputVertical() { SetLayoutInputForAxis(padding.vertical, padding.vertical, -1, 1); }

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        // The sizes are worked out when asked, from the children as they are now.
        public virtual float minWidth { get { CalculateLayoutInputHorizontal(); return m_TotalMinSize[0]; } }

        public virtual float preferredWidth { get { CalculateLayoutInputHorizontal(); return m_TotalPreferredSize[0]; } }

        public virtual float flexibleWidth { get { CalculateLayoutInputHorizontal(); return m_TotalFlexibleSize[0]; } }

        public virtual float minHeight { get { CalculateLayoutInputVertical(); return m_TotalMinSize[1]; } }

        public virtual float preferredHeight { get { CalculateLayoutInputVertical(); return m_TotalPreferredSize[1]; } }

        public virtual float flexibleHeight { get { CalculateLayoutInputVertical(); return m_TotalFlexibleSize[1]; } }

        public virtual int layoutPriority { get { return 0; } }

        // The group's own settings beside padding and alignment, for the layout pass to see them change.
        protected internal virtual float LayoutSettings() { return 0; }

        protected float GetTotalMinSize(int axis) { return m_TotalMinSize[axis]; }

        protected float GetTotalPreferredSize(int axis) { return m_TotalPreferredSize[axis]; }

        protected float GetTotalFlexibleSize(int axis) { return m_TotalFlexibleSize[axis]; }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        // Where content of the size starts along the axis, with the surplus shared out by the child alignment.
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float surplusSpace = LayoutUtility.Axis(rectTransform.rect.size, axis) - requiredSpace;
            return (axis == 0 ? padding.left : padding.top) + surplusSpace * GetAlignmentOnAxis(axis);
        }

        protected float GetAlignmentOnAxis(int axis)
        {
            return axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
        }

        // Places the child from the top left of this rect (y downward) at pos, with its size along the axis.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
                return;
            rect.anchorMin = Vector2.up;
            rect.anchorMax = Vector2.up;
            Vector2 sizeDelta = rect.sizeDelta;
            rect.sizeDelta = axis == 0 ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
            SetChildAlongAxis(rect, axis, pos);
        }

        // Places the child at pos along the axis, keeping its size.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null)
                return;
            rect.anchorMin = Vector2.up;
            rect.anchorMax = Vector2.up;
            Vector2 p = rect.anchoredPosition;
            if (axis == 0)
                rect.anchoredPosition = new Vector2(pos + rect.sizeDelta.x * rect.pivot.x, p.y);
            else
                rect.anchoredPosition = new Vector2(p.x, -pos - rect.sizeDelta.y * (1f - rect.pivot.y));
        }
    }
}
