using System.Collections.Generic;

namespace PriviZo.PPTParse
{
    /// <summary>
    /// A table: its size in cells and its cells row by row.
    /// </summary>
    public class LOSlideTableData : LOSlideItemData, IBinaryInfo
    {
        public int rowCount;
        public int columnCount;
        public List<TableCellData> tableCellList = new List<TableCellData>();
        public string BinaryData { get; set; }
    }
}
