namespace PriviZo.PPTParse
{
    /// <summary>
    /// One cell of a table: its place, the cells it spans (a covered cell lies under another's
    /// span), size, background colour (#RRGGBB) and text.
    /// </summary>
    public class TableCellData
    {
        public int tableRowIndex;
        public int tableColumnIndex;
        public int numberRowsSpanned;
        public int numberColumnsSpanned;
        public bool isCovered;
        public float tableCellWidth;
        public float tableCellHeight;
        public string cellBackColor;
        public TextStandardInfo TextInfo;
    }
}
