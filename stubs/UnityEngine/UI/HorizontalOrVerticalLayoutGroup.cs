// Stand-in for Unity's engine (UnityEngine.dll): HorizontalOrVerticalLayoutGroup, a row or column of the children with
// spacing, and the control and expansion of their sizes, laid out as Unity's
namespace UnityEngine.UI
{
    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }

        public bool childForceExpandWidth { get; set; } = true;

        public bool childForceExpandHeight { get; set; } = true;

        public bool childControlWidth { get; set; } = true;

        public bool childControlHeight { get; set; } = true;

        protected internal override float LayoutSettings()
        {
            return spacing * 16 + (childForceExpandWidth ? 1 : 0) + (childForceExpandHeight ? 2 : 0) + (childControlWidth ? 4 : 0) + (childControlHeight ? 8 : 0);
        }

        // The total sizes along the axis: summed along the row or column, the largest across it.
        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float combinedPadding = axis == 0 ? padding.horizontal : padding.vertical;
            float totalMin = combinedPadding, totalPreferred = combinedPadding, totalFlexible = 0;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            var children = rectChildren;
            foreach (var child in children)
            {
                float min, preferred, flexible;
                GetChildSizes(child, axis, out min, out preferred, out flexible);
                if (alongOtherAxis)
                {
                    totalMin = Mathf.Max(min + combinedPadding, totalMin);
                    totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min + spacing;
                    totalPreferred += preferred + spacing;
                    totalFlexible += flexible;
                }
            }
            if (!alongOtherAxis && children.Count > 0)
            {
                totalMin -= spacing;
                totalPreferred -= spacing;
            }
            SetLayoutInputForAxis(totalMin, Mathf.Max(totalMin, totalPreferred), totalFlexible, axis);
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            CalcAlongAxis(axis, isVertical);
            float size = LayoutUtility.Axis(rectTransform.rect.size, axis);
            bool controlSize = axis == 0 ? childControlWidth : childControlHeight;
            float alignmentOnAxis = GetAlignmentOnAxis(axis);
            var children = rectChildren;
            if (isVertical ^ (axis == 1))
            {
                float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
                foreach (var child in children)
                {
                    float min, preferred, flexible;
                    GetChildSizes(child, axis, out min, out preferred, out flexible);
                    float requiredSpace = Mathf.Clamp(innerSize, min, flexible > 0 ? size : preferred);
                    float startOffset = GetStartOffset(axis, requiredSpace);
                    if (controlSize)
                        SetChildAlongAxis(child, axis, startOffset, requiredSpace);
                    else
                        SetChildAlongAxis(child, axis, startOffset + (requiredSpace - LayoutUtility.Axis(child.sizeDelta, axis)) * alignmentOnAxis);
                }
                return;
            }
            float pos = axis == 0 ? padding.left : padding.top;
            float itemFlexibleMultiplier = 0;
            float surplusSpace = size - GetTotalPreferredSize(axis);
            if (surplusSpace > 0)
            {
                if (GetTotalFlexibleSize(axis) == 0)
                    pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));
                else if (GetTotalFlexibleSize(axis) > 0)
                    itemFlexibleMultiplier = surplusSpace / GetTotalFlexibleSize(axis);
            }
            float minMaxLerp = 0;
            if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
                minMaxLerp = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));
            foreach (var child in children)
            {
                float min, preferred, flexible;
                GetChildSizes(child, axis, out min, out preferred, out flexible);
                float childSize = Mathf.Lerp(min, preferred, minMaxLerp) + flexible * itemFlexibleMultiplier;
                if (controlSize)
                    SetChildAlongAxis(child, axis, pos, childSize);
                else
                    SetChildAlongAxis(child, axis, pos + (childSize - LayoutUtility.Axis(child.sizeDelta, axis)) * alignmentOnAxis);
                pos += childSize + spacing;
            }
        }

        // A child whose size the group does not control asks for the size it has.
        private void GetChildSizes(RectTransform child, int axis, out float min, out float preferred, out float flexible)
        {
            bool controlSize = axis == 0 ? childControlWidth : childControlHeight;
            bool childForceExpandSize = axis == 0 ? childForceExpandWidth : childForceExpandHeight;
            if (!controlSize)
            {
                min = preferred = LayoutUtility.Axis(child.sizeDelta, axis);
                flexible = 0;
            }
            else
            {
                min = LayoutUtility.GetMinSize(child, axis);
                preferred = LayoutUtility.GetPreferredSize(child, axis);
                flexible = LayoutUtility.GetFlexibleSize(child, axis);
            }
            if (childForceExpandSize)
                flexible = Mathf.Max(flexible, 1);
        }
    }
}
