// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): FlowLayoutGroup, a layout that flows its children
// into rows: each child at its preferred size, left to right with SpacingX between them, a new row (below the tallest
// of the row) when the next would pass the width inside the padding; its preferred height is the rows' total.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class FlowLayoutGroup : LayoutGroup
    {
        public float SpacingX;

        protected override float LayoutSettings()
        {
            return SpacingX;
        }

        public override void CalculateLayoutInputHorizontal()
        {
            float widest = 0;
            foreach (var child in rectChildren)
                widest = Mathf.Max(widest, LayoutUtility.GetMinSize(child, 0));
            SetLayoutInputForAxis(widest + padding.horizontal, -1, -1, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            float height = SetLayout(1, true);
            SetLayoutInputForAxis(height, height, -1, 1);
        }

        public override void SetLayoutHorizontal()
        {
            SetLayout(0, false);
        }

        public override void SetLayoutVertical()
        {
            SetLayout(1, false);
        }

        // Lays the rows out along the axis (or only measures them) and gives the height they take with the padding.
        private float SetLayout(int axis, bool measureOnly)
        {
            float workingWidth = rectTransform.rect.width - padding.horizontal;
            float yOffset = padding.top, rowHeight = 0, rowWidth = 0;
            var row = new List<RectTransform>();
            foreach (var child in rectChildren)
            {
                float childWidth = Mathf.Min(LayoutUtility.GetPreferredSize(child, 0), workingWidth);
                float childHeight = LayoutUtility.GetPreferredSize(child, 1);
                if (row.Count > 0 && rowWidth + childWidth > workingWidth)
                {
                    if (!measureOnly)
                        LayoutRow(row, yOffset, rowHeight, axis);
                    row.Clear();
                    yOffset += rowHeight;
                    rowHeight = rowWidth = 0;
                }
                rowWidth += childWidth + SpacingX;
                row.Add(child);
                rowHeight = Mathf.Max(rowHeight, childHeight);
            }
            if (!measureOnly)
                LayoutRow(row, yOffset, rowHeight, axis);
            return yOffset + rowHeight + padding.bottom;
        }

        private void LayoutRow(List<RectTransform> row, float yOffset, float rowHeight, int axis)
        {
            float xPos = padding.left, maxWidth = rectTransform.rect.width - padding.horizontal;
            foreach (var child in row)
            {
                float width = Mathf.Min(LayoutUtility.GetPreferredSize(child, 0), maxWidth);
                float height = LayoutUtility.GetPreferredSize(child, 1);
                if (axis == 0)
                    SetChildAlongAxis(child, 0, xPos, width);
                else
                    SetChildAlongAxis(child, 1, yOffset + (rowHeight - height) * GetAlignmentOnAxis(1), height);
                xPos += width + SpacingX;
            }
        }
    }
}
