// Stand-in for Unity's engine (UnityEngine.dll): GridLayoutGroup, the children in cells of one size, row by row from the
// top left, as many columns as the constraint or the width allows
namespace UnityEngine.UI
{
    public partial class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1,
            FixedRowCount = 2
        }

        private Vector2 m_CellSize = new Vector2(100, 100);
        private Vector2 m_Spacing = Vector2.zero;
        private Constraint m_Constraint = Constraint.Flexible;
        private int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }

        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }

        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }

        protected internal override float LayoutSettings()
        {
            return ((m_CellSize.x * 31 + m_CellSize.y) * 31 + m_Spacing.x * 7 + m_Spacing.y) * 31 + (int)m_Constraint * 1000 + m_ConstraintCount;
        }

        public override void CalculateLayoutInputHorizontal()
        {
            int count = rectChildren.Count, minColumns, preferredColumns;
            if (m_Constraint == Constraint.FixedColumnCount)
                minColumns = preferredColumns = m_ConstraintCount;
            else if (m_Constraint == Constraint.FixedRowCount)
                minColumns = preferredColumns = Mathf.CeilToInt(count / (float)m_ConstraintCount - 0.001f);
            else
            {
                minColumns = 1;
                preferredColumns = Mathf.CeilToInt(Mathf.Sqrt(count));
            }
            SetLayoutInputForAxis(padding.horizontal + (m_CellSize.x + m_Spacing.x) * minColumns - m_Spacing.x,
                padding.horizontal + (m_CellSize.x + m_Spacing.x) * preferredColumns - m_Spacing.x, -1, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            int count = rectChildren.Count, minRows;
            if (m_Constraint == Constraint.FixedColumnCount)
                minRows = Mathf.CeilToInt(count / (float)m_ConstraintCount - 0.001f);
            else if (m_Constraint == Constraint.FixedRowCount)
                minRows = m_ConstraintCount;
            else
                minRows = Mathf.CeilToInt(count / (float)FittingColumns());
            float minSpace = padding.vertical + (m_CellSize.y + m_Spacing.y) * minRows - m_Spacing.y;
            SetLayoutInputForAxis(minSpace, minSpace, -1, 1);
        }

        // A flexible grid fits as many columns as the width allows.
        private int FittingColumns()
        {
            float width = rectTransform.rect.width;
            return Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
        }

        // The width pass sizes the cells; the height pass places them.
        public override void SetLayoutHorizontal()
        {
            foreach (var child in rectChildren)
            {
                child.anchorMin = Vector2.up;
                child.anchorMax = Vector2.up;
                child.sizeDelta = m_CellSize;
            }
        }

        public override void SetLayoutVertical()
        {
            var children = rectChildren;
            int count = children.Count, cellCountX = 1, cellCountY = 1;
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                cellCountX = m_ConstraintCount;
                if (count > cellCountX)
                    cellCountY = count / cellCountX + (count % cellCountX > 0 ? 1 : 0);
            }
            else if (m_Constraint == Constraint.FixedRowCount)
            {
                cellCountY = m_ConstraintCount;
                if (count > cellCountY)
                    cellCountX = count / cellCountY + (count % cellCountY > 0 ? 1 : 0);
            }
            else
                cellCountX = m_CellSize.x + m_Spacing.x <= 0 ? int.MaxValue : FittingColumns();
            int actualCellCountX = Mathf.Clamp(cellCountX, 1, Mathf.Max(1, count));
            int actualCellCountY = Mathf.Max(1, Mathf.CeilToInt(count / (float)cellCountX));
            if (m_Constraint == Constraint.FixedRowCount)
                actualCellCountY = Mathf.Clamp(actualCellCountY, 1, cellCountY);
            float startX = GetStartOffset(0, actualCellCountX * m_CellSize.x + (actualCellCountX - 1) * m_Spacing.x);
            float startY = GetStartOffset(1, actualCellCountY * m_CellSize.y + (actualCellCountY - 1) * m_Spacing.y);
            for (int i = 0; i < count; i++)
            {
                SetChildAlongAxis(children[i], 0, startX + (m_CellSize.x + m_Spacing.x) * (i % cellCountX), m_CellSize.x);
                SetChildAlongAxis(children[i], 1, startY + (m_CellSize.y + m_Spacing.y) * (i / cellCountX), m_CellSize.y);
            }
        }
    }
}
