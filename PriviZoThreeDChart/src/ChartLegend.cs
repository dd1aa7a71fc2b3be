/*
 * Builds or reuses a "Legend" node with one LegendItemN child per label. Each item holds a cube
 * drawn in the label's material and a text whose measured size sets the item's width and height.
 * Labels are the table's row names for pie charts and its column names otherwise, and surplus
 * children are destroyed. Two passes then run over the same widths. The first counts the lines and
 * each line's tallest item, and adds their sum plus padding to chartInfo.bottomPadding. The second
 * places each row through AdjustPosition.
 */
using UnityEngine;
using PriviZo.FlyingText3D;

namespace PriviZo.ThreeDChart
{
	public class ChartLegend
	{
		public static GameObject AttachLegend(Transform chartLegendParent, ChartInfo chartInfo)
		{
			bool isNewCreated;
			Transform chartLegendTran = ChartUtility.GetNode("Legend", chartLegendParent, out isNewCreated);
			//description
			string[] desc = chartInfo.chartType == ChartType.Pie ? chartInfo.table.GetRowNames() : chartInfo.table.GetColumnNames();
			// The cube edge is the smaller of the drawing area depth and a third of the configured
			// chart depth.
			float lengthOfCube = chartInfo.DrawAreaDepth < SingletonBase<ChartConfig>.Instance.chartDepth * 0.3333333f ? chartInfo.DrawAreaDepth : SingletonBase<ChartConfig>.Instance.chartDepth * 0.3333333f;
			Material[] materials = ChartUtility.GetCategoryDataColumnMaterial(chartInfo.chartId, chartInfo.chartType, chartInfo.materials, desc.Length);
			// The materials are also stored on chartInfo as the legend materials.
			chartInfo.chartLegendMat = materials;
			float[] legendItemWidth = new float[desc.Length];
			float totalWidthWithoutPadding = 0;
			float[] legendItemHeight = new float[desc.Length];
			for (int i = 0; i < desc.Length; i++)
			{
				Transform item = ChartUtility.GetNode("LegendItem" + i, chartLegendTran);
				Transform cubeTran = item.Find("Cube");
				GameObject dataColumn = null;
				if (cubeTran != null)
				{
					dataColumn = cubeTran.gameObject;
				}
				dataColumn = GenerateCube.GetModel(dataColumn, lengthOfCube, lengthOfCube, lengthOfCube, materials[i], ChartColliderType.BoxCollider, true);
				dataColumn.name = "Cube";
				dataColumn.transform.SetParent(item, false);
				dataColumn.transform.localPosition = new Vector3(lengthOfCube * 0.5f, 0, 0);
				Transform textTran = ChartUtility.GetNode("LegendText", item);
				// Tagged as text so that ChartIntelligentEdit treats legend labels the same way as
				// the title.
				textTran.tag = Text3DSetting.TextTag;//图示文本的编辑和标题编辑一样 用同样的逻辑
				textTran.localPosition = Vector3.zero;
				GameObject textObj = ChartUtility.CreateTextTip(textTran, desc[i], -1, Justify.CENTER, true, chartInfo.DrawAreaWidth);
				textObj.name = "Text3D";
				TextObjectInfo textObjectInfo = textObj.GetComponent<TextObjectInfo>();
				textObj.transform.localPosition = new Vector3(lengthOfCube + textObjectInfo.realWidth * 0.5f, 0f, 0f);
				// An item's width is its cube edge plus its text width. Its height is the larger
				// of the two.
				legendItemWidth[i] = lengthOfCube + textObjectInfo.realWidth;
				totalWidthWithoutPadding += legendItemWidth[i];
				legendItemHeight[i] = lengthOfCube > textObjectInfo.realHeight ? lengthOfCube : textObjectInfo.realHeight;
			}
			//destroy from desc.Length
			ChartUtility.DestroyChildFrom(desc.Length, chartLegendTran);

			//计算位置
			bool isSingleLine = true;
			float currWidth = 0;
			int currStartIndex = 0;
			bool isPreLineStartItem = true;
			int lineCount = 0;
			var legendItemMaxHeightInLines = new System.Collections.Generic.List<float>();
			float preItemHeight = float.MinValue;
			for (int i = 0; i < legendItemWidth.Length; i++)
			{
				float deltaWidth = 0;
				bool isLineStartItem = isPreLineStartItem;
				if (isPreLineStartItem)
				{
					isPreLineStartItem = false;
				}
				else
				{
					deltaWidth = SingletonBase<ChartConfig>.Instance.legendItemPadding;
				}
				// Wrap test. For example, with an area width of 10, item widths 4, 4 and 4, and
				// padding 1: item 0 gives 4, item 1 gives 4+1+4=9 and fits, and item 2 gives
				// 9+1+4=14, which closes line one.
				if (currWidth + deltaWidth + legendItemWidth[i] > chartInfo.DrawAreaWidth)
				{
					// An item that overflows while it is first on its line, meaning it is wider
					// than the area alone, keeps its height on the line being closed.
					if (isLineStartItem && preItemHeight < legendItemHeight[i])
					{
						preItemHeight = legendItemHeight[i];
					}
					legendItemMaxHeightInLines.Add(preItemHeight);
					preItemHeight = float.MinValue;
					// An item that overflows after other items seeds the next line's maximum
					// height instead.
					if(!isLineStartItem && preItemHeight < legendItemHeight[i])
					{
						preItemHeight = legendItemHeight[i];
					}
					isPreLineStartItem = true;
					currWidth = 0;
					isSingleLine = false;
					// An overflowing item that is not first on its line is processed again,
					// because of i--, as the start of the next line. An item that is first on its
					// line occupies that line by itself.
					if (currStartIndex < i)
					{
						currStartIndex = i;
						i--;
					}
					else
					{
						currStartIndex = i + 1;
					}
					lineCount++;
				}
				else
				{
					if(preItemHeight < legendItemHeight[i])
					{
						preItemHeight = legendItemHeight[i];
					}
					currWidth += deltaWidth + legendItemWidth[i];
				}
			}
			// Counts the last, unclosed line. In the example above, item 2 forms line two, so
			// lineCount becomes 2.
			if (currStartIndex < legendItemWidth.Length)
			{
				lineCount++;
				legendItemMaxHeightInLines.Add(preItemHeight);
			}

			// Reserves room below the chart for all legend lines and the vertical padding between
			// them.
			chartInfo.bottomPadding += GetValueInRange(legendItemMaxHeightInLines, 0, lineCount) + lineCount * SingletonBase<ChartConfig>.Instance.legendYPadding ;
			float totalWidth = desc.Length > 1 ? totalWidthWithoutPadding + (desc.Length - 1) * SingletonBase<ChartConfig>.Instance.legendItemPadding : totalWidthWithoutPadding;
			// A single line is centred on its own total width. Wrapped rows start from the left
			// edge of the drawing area.
			float startLineWidth = isSingleLine ? totalWidth : chartInfo.DrawAreaWidth;
			currWidth = 0;
			currStartIndex = 0;
			isPreLineStartItem = true;
			int nextLineStartIndex = 0;
			for (int i = 0; i < legendItemWidth.Length; i++)
			{
				float deltaWidth = 0;
				if (isPreLineStartItem)
				{
					isPreLineStartItem = false;
				}
				else
				{
					deltaWidth = SingletonBase<ChartConfig>.Instance.legendItemPadding;
				}
				if (currWidth + deltaWidth + legendItemWidth[i] > chartInfo.DrawAreaWidth)
				{
					//换行	设置每一行的位置
					AdjustPosition(chartInfo, chartLegendTran, legendItemWidth, startLineWidth, currStartIndex, i, GetValueInRange(legendItemMaxHeightInLines, nextLineStartIndex, lineCount) - legendItemMaxHeightInLines[nextLineStartIndex] * 0.5f + ((lineCount - nextLineStartIndex) * SingletonBase<ChartConfig>.Instance.legendYPadding));
					isPreLineStartItem = true;
					currWidth = 0;
					nextLineStartIndex++;
					if (currStartIndex < i)
					{
						currStartIndex = i;
						i--;
					}
					else
					{
						currStartIndex = i + 1;
					}
				}
				else
				{
					currWidth += deltaWidth + legendItemWidth[i];
				}
			}
			if (nextLineStartIndex < legendItemMaxHeightInLines.Count)
			{
				// The last row, if one is left, gets its remaining heights minus half its own
				// height plus one padding. Continuing the example, that is 3 - 1.5 + 0.5 = 2.
				AdjustPosition(chartInfo, chartLegendTran, legendItemWidth, startLineWidth, currStartIndex, legendItemWidth.Length, GetValueInRange(legendItemMaxHeightInLines, nextLineStartIndex, lineCount) - legendItemMaxHeightInLines[nextLineStartIndex] * 0.5f + SingletonBase<ChartConfig>.Instance.legendYPadding);
			}

			return chartLegendTran.gameObject;
		}

		/// <summary>
		/// Sums values[start..end), swapping reversed bounds and clamping the start at 0. For
		/// example, values 2 and 3 with range 0 to 2 give 5.
		/// </summary>
		private static float GetValueInRange(System.Collections.Generic.List<float> values, int startIndex, int endIndex)
		{
			if (startIndex > endIndex)
			{
				int tmp = startIndex;
				startIndex = endIndex;
				endIndex = tmp;
			}
			if (startIndex < 0) startIndex = 0;
			float value = 0;
			for (int i = startIndex; (i < values.Count) && (i < endIndex); i++)
			{
				value += values[i];
			}
			return value;
		}

        /// <summary>
        /// Places every child from lineStartIndex to the end of the list on this row. Rows placed
        /// later then overwrite their own items. y is measured from the chart's bottom edge at
        /// -height/2.
        /// </summary>
        static void AdjustPosition(ChartInfo chartInfo, Transform chartLegendTran, float[] legendItemWidth, float totalWidth, int lineStartIndex, int i, float yPositionOffset)
		{
			float xPosition = -totalWidth * 0.5f;
			for (int j = lineStartIndex, len = chartLegendTran.childCount; j < len; j++)
			{
				chartLegendTran.GetChild(j).localPosition = new Vector3(xPosition, -chartInfo.height * 0.5f + yPositionOffset, 0);
				xPosition += legendItemWidth[j] + SingletonBase<ChartConfig>.Instance.legendItemPadding;
			}
		}

	}



}
