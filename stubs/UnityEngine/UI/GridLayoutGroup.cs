// Stand-in for Unity's engine (UnityEngine.dll): GridLayoutGroup, cells of one size; its preferred size counts the rows and columns of its children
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

        // A flexible grid fits as many columns as the width allows.
        private int Columns(int childCount)
        {
            if (m_Constraint == Constraint.FixedColumnCount)
                return m_ConstraintCount;
            if (m_Constraint == Constraint.FixedRowCount)
                return Mathf.CeilToInt(childCount / (float)m_ConstraintCount - 0.001f);
            float width = ((RectTransform)transform).rect.width;
            return Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
        }

        public override float preferredWidth
        {
            get
            {
                int count = rectChildren.Count;
                int columns = Mathf.Min(Columns(count), count);
                return padding.horizontal + (m_CellSize.x + m_Spacing.x) * columns - (columns > 0 ? m_Spacing.x : 0);
            }
        }

        public override float preferredHeight
        {
            get
            {
                int count = rectChildren.Count;
                int rows = m_Constraint == Constraint.FixedRowCount ? m_ConstraintCount : Mathf.CeilToInt(count / (float)Mathf.Max(1, Columns(count)));
                return padding.vertical + (m_CellSize.y + m_Spacing.y) * rows - (rows > 0 ? m_Spacing.y : 0);
            }
        }
    }
}
