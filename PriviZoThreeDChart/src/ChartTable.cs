using System.Collections.Generic;
using System;

namespace PriviZo.ThreeDChart
{
	/// <summary>
	/// 表格单元格
	/// </summary>
	public class ChartTableCell : ICloneable, IChartTableCell
	{
		/// <summary>
		/// 文本值
		/// </summary>
		public string Value { get; set; }
		/// <summary>
		/// 行索引
		/// </summary>
		public int RowIndex { get; set; }
		/// <summary>
		/// 列索引
		/// </summary>
		public int ColumnIndex { get; set; }
		/// <summary>
		/// 深拷贝
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// A shallow copy, which is enough here because every field is a string or an int.
			return this.MemberwiseClone();
		}
	}

	/// <summary>
	/// 表格行
	/// </summary>
	public class ChartTableRow : ICloneable
	{
		private List<ChartTableCell> _rowItems = new List<ChartTableCell>();
		/// <summary>
		/// 行数据
		/// </summary>
		public List<ChartTableCell> RowItems
		{
			get 
			{
				return _rowItems;
			}
			set 
			{
				_rowItems = value;
			}
		}
		/// <summary>
		/// 深拷贝
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			ChartTableRow cr = new ChartTableRow();
			List<ChartTableCell> rowItems = new List<ChartTableCell>(_rowItems.Count);
			for (int i = 0; i < _rowItems.Count; i++)
			{
				// Each cell is cloned, so the copied row can be edited without changing the
				// original.
				rowItems.Add(_rowItems[i].Clone() as ChartTableCell);
			}
			cr._rowItems = rowItems;
			return cr;
		}
	}
}
