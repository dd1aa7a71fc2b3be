/*
 * Keeps track of which chart is being edited and forwards selection and cell changes to the shared
 * ChartEvents handlers. OnSelectItem takes an item only when the item's Root transform is this
 * component's parent. A static selectedChart lets one chart hold the selection, so other charts
 * turn down items that belong elsewhere. UnselectBehaviour removes the ChartIntelligentEdit
 * component from the parent and clears the edit state. SetCurrCellItem takes 1-based cells, while
 * ShowEditDataColumn takes 0-based ones.
 */
using UnityEngine;
using PriviZo.FlyingText3D;

namespace PriviZo.ThreeDChart
{
	public class GraphAndChart : MonoBehaviour
	{
		public ChartInfo chartInfo { get; set; }
		public float width { get; set; }
		public float height { get; set; }
		public float depth { get; set; }

		public float leftPadding { get; set; }
		public float rightPadding { get; set; }
		public float topPadding { get; set; }
		public float bottomPadding { get; set; }

		public void ShowEditDataColumn(int rowIndex, int columnIndex, ItemChart itemChart, bool selectCell = true)
		{
			if (SingletonBase<ChartEvents>.Instance.SetChartData != null && itemChart != null)
			{
				SingletonBase<ChartEvents>.Instance.SetChartData(itemChart);
			}
			if (SingletonBase<ChartEvents>.Instance.SetChartCell != null)
			{
				// GetTableCell is called with each index plus one, so this method expects 0-based
				// indices; rowIndex 0 and columnIndex 2 read table cell (1, 3).
				SingletonBase<ChartEvents>.Instance.SetChartCell(chartInfo.table.GetTableCell(rowIndex + 1, columnIndex + 1), selectCell);
			}
		}

		public void RefreshEditChartPanel(ItemChart itemChart)
		{
			if (SingletonBase<ChartEvents>.Instance.SetChartData != null)
			{
				SingletonBase<ChartEvents>.Instance.SetChartData(itemChart);
			}
		}

		/// <summary>
		/// True while this chart holds the current selection. UnselectBehaviour clears InEditChart
		/// only when this flag is set.
		/// </summary>
		bool _choosing = false;
		/// <summary>
		/// Static, so every GraphAndChart instance shares it. It records which chart holds the
		/// selection, and only UnselectBehaviour(true) resets it.
		/// </summary>
		static GraphAndChart selectedChart;
		public void OnSelectItem(ItemChart item)
		{
			// A null item means nothing is selected. Only the chart that was choosing reacts to
			// it, by hiding the panel.
			if (item == null)
			{
				if (_choosing)
				{
					UnselectBehaviour(true);
				}
				return;
			}
			else
			{
				// 该操作适用于多图表的情况，如果已经选择别的图表了，当前图表就不能选择
				if (selectedChart != null && item.Root.transform != null && item.Root.transform != transform.parent)
				{
					// 需要强制取消选择
					UnselectBehaviour(false);
					// The UnselectBehaviour(false) call above leaves selectedChart and the panel
					// alone, so the chart that owns the selection keeps it.
					return;
				}
			}
			_choosing = false;
			if (item.Root.transform != null && item.Root.transform == transform.parent)
			{
				_choosing = true;
			}

			if (_choosing)
			{
				selectedChart = this;
				if (SingletonBase<ChartEvents>.Instance.SetChartData != null)
				{
					SingletonBase<ChartEvents>.Instance.SetChartData(item);
				}

				InEditChart.SetInEditChart(item);

				if (ChartConfig.IsEdit)
				{
					// In edit mode the item goes to the ChartIntelligentEdit on the parent.
					// UnselectBehaviour destroys that same component.
					ChartUtility.GetComponent<PriviZo.ThreeDChart.ChartIntelligentEdit>(transform.parent.gameObject).itemChart = item;
				}
			}
			else
			{
				UnselectBehaviour(true);
			}
		}

		/// <summary>
		/// 退出编辑图表（不一定是编辑对象，可能是退出图表对话框）
		/// </summary>
		public void ExitEditChart()
		{
			UnselectBehaviour(true);
		}

		/// <summary>
		/// 取消条目编辑
		/// </summary>
		private void UnselectBehaviour(bool hideChartPanel)
		{
			if (transform != null && transform.parent != null)
			{
				var ite = transform.parent.gameObject.GetComponent<ChartIntelligentEdit>();
				if (ite != null)
				{
					// Once this component is gone, SetCurrCellItem finds no ChartIntelligentEdit
					// and does nothing until a new selection is made.
					Destroy(ite);
					ite = null;
				}
			}

			if (hideChartPanel)
			{
				selectedChart = null;
				if (SingletonBase<ChartEvents>.Instance.SetChartData != null)
				{
					SingletonBase<ChartEvents>.Instance.SetChartData(null);
				}
			}

			if (_choosing)
			{
				_choosing = false;
				InEditChart.SetInEditChart(null);
			}
		}

		/// <summary>
		/// 因为在保存表格的时候已把数据纠正到表格内，行列是从1开始，所以方法调用出传进来的行列应该也是从1开始
		/// </summary>
		public void SetCurrCellItem(int rowIndex, int columnIndex, bool selectCell = true)
		{
			// Converts the 1-based input to the 0-based indices that ChartUtility.GetDataColumn
			// takes.
			rowIndex--;
			columnIndex--;

			if (chartInfo.chartType == ChartType.Line && chartInfo.childChartIndex == 2)	//双折线图
			{
				// With rowCount 5, 1-based row 4 becomes rowIndex 3. Since 3 + 2 == 5, it is then
				// moved to 2.
				if (rowIndex + 2 == chartInfo.table.rowCount)	//最后一行是时间
					rowIndex--;
			}

			var dc = ChartUtility.GetDataColumn(rowIndex, columnIndex, chartInfo, gameObject);
			if (dc != null)
			{
				var ite = transform.parent.gameObject.GetComponent<ChartIntelligentEdit>();
				if (ite != null)
				{
					ite.SelectNewDataColumn(dc, selectCell);
				}
			}
		}
	}
}
