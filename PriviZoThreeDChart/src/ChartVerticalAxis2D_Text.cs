/*
 * Builds and measures the vertical axis labels of a chart. TickWords turns either the
 * percentage-stacked layout or the chart's vertical axis data into tickCount + 1 label strings.
 * Occupy measures the widest label so CreateChart can widen the left padding. AttachText places
 * one FlyingText3D object per label evenly up the draw area, reuses children by index and finally
 * shifts them with ChartUtility.ToCenter.
 */
using UnityEngine;
using UnityEngine.UI;
using PriviZo.FlyingText3D;

namespace PriviZo.ThreeDChart
{
    public class ChartVerticalAxis2D_Text
    {
		public static void AttachText(Transform axisTextParent, ChartInfo chartInfo)
		{
			// -------------- get to words of axis --------------
			string[] tickWords;
			int tickCount;
			TickWords(chartInfo, out tickWords, out tickCount);

			// -------------- text of axis --------------
			float startPosY = -chartInfo.DrawAreaHeight * 0.5f;
			// Labels sit at both ends of the axis, so tickCount + 1 of them are spaced
			// DrawAreaHeight / tickCount apart; 5 ticks on a height of 100 place a label every 20.
			float offsetPos = chartInfo.DrawAreaHeight / tickCount;

			for (int i = 0; i < tickWords.Length; i++)
			{
				GameObject textObj = ChartUtility.CreateTextTip(axisTextParent, tickWords[i], i, Justify.Right, false);
				TextObjectInfo textInfo = textObj.GetComponent<TextObjectInfo>();

				textObj.transform.localPosition = new Vector3((chartInfo.width - chartInfo.DrawAreaWidth) * 0.5f,
					(chartInfo.height - chartInfo.DrawAreaHeight) * 0.5f, 0f);

				// Each label is moved left by the axis depth, the text padding and half its
				// measured width, so its right edge keeps that padding from the axis. Occupy
				// reserves the same depth and padding.
				textObj.transform.localPosition += new Vector3(-SingletonBase<ChartConfig>.Instance.axisDepth - SingletonBase<ChartConfig>.Instance.axisTextPadding,
					startPosY + offsetPos * i + chartInfo.DrawAreaHeight * 0.5f, 0f);
				textObj.transform.localPosition += new Vector3(-textObj.GetComponent<TextObjectInfo>().realWidth * 0.5f, 0f, 0f);
			}

			// Labels left from a build with more ticks are destroyed before the set is shifted.
			ChartUtility.DestroyChildFrom(tickWords.Length, axisTextParent);
			ChartUtility.ToCenter(chartInfo, axisTextParent);
		}

		public static void Occupy(ChartInfo chartInfo, out float maxWidth, out float maxHeight)
		{
			string[] tickWords;
			int tickCount;
			TickWords(chartInfo, out tickWords, out tickCount);

			Attribute attribute = new Attribute();
			maxWidth = 0f;
			maxHeight = 0f;
			for (int i = 0; i < tickWords.Length; i++)
			{
				// Each label is measured through FlyingText's attribute conversion at
				// axisTextSize, without creating an object.
				attribute = FlyingText.ParseToAttribute(ChartUtility.GetTextInfo(SingletonBase<ChartConfig>.Instance.axisTextSize, tickWords[i], Justify.Right, false));
				attribute.text = tickWords[i];
				TextDataConversionUtility.Conversion(ref attribute);

				if (attribute.realWidth > maxWidth)
				{
					maxWidth = attribute.realWidth;
				}

				if (attribute.realHeight > maxHeight)
				{
					maxHeight = attribute.realHeight;
				}
			}
			// 宽度，加上间距
			// 高度，每列的高度一样，无需处理
			maxWidth = maxWidth + (SingletonBase<ChartConfig>.Instance.axisDepth + SingletonBase<ChartConfig>.Instance.axisTextPadding);
		}

		static void TickWords(ChartInfo chartInfo, out string[] tickWords, out int tickCount)
		{
			float showDivinedValue = 0f;
			tickCount = 0;
			string unit = "";

			// stacked percentage special 
			float offset = 0f;
			if (ChartUtility.IsPercentageStacked(chartInfo))
			{
				float minValue, maxValue, rowMinValue, rowMaxValue;
				float[,] tableValues = chartInfo.table.GetTableValues();
				ChartTableValueRange.CalcRange(tableValues, ChartType.Histogram, chartInfo.childChartIndex, out minValue, out maxValue, out rowMinValue, out rowMaxValue);

				if (minValue < 0)
				{
					// With negative cells, 5 ticks of 20% cover 0 to 100%, and extra ticks cover
					// the deepest negative row ratio.
					tickCount = 5;
					float minRadio = 0f;
					float[] rowPostiveValues = ChartTableValueRange.PositiveRowValues(tableValues);
					float[] rowNegativeValues = ChartTableValueRange.NegativeRowValues(tableValues);
					for (int i = 0; i < rowPostiveValues.Length; i++)
					{
						// Negative share of each row; e.g. -30 against 100 gives -0.3, which needs
						// 2 ticks of 20% below zero. A row with no positive sum counts as wholly
						// negative, as the chart draws it.
						float radio = Mathf.Approximately(rowPostiveValues[i], 0)
							? (rowNegativeValues[i] < 0 ? -1f : 0f)
							: rowNegativeValues[i] / rowPostiveValues[i];
						if (radio < minRadio)
						{
							minRadio = radio;
						}
					}

					minRadio = Mathf.Abs(minRadio);
					int radioCount = Mathf.CeilToInt(minRadio / 0.2f);
					tickCount += radioCount;

					showDivinedValue = 20;
					// Two extra ticks give tickCount 7 and labels from -40% to 100% in steps of
					// 20.
					offset = radioCount * -20;
				}
				else
				{
					tickCount = 10;
					// 100 / tickCount is integer division, giving 10, so labels run from 0% to
					// 100%.
					showDivinedValue = 100 / tickCount;
				}

				unit = "%";
			}
			else
			{
				tickCount = chartInfo.chartVerticalAxisData.TickCount;
				showDivinedValue = chartInfo.chartVerticalAxisData.BoundaryRangeValue / tickCount;
				// Otherwise the step is the axis range split over its tick count, counted up from
				// BoundaryMinValue.
				offset = chartInfo.chartVerticalAxisData.BoundaryMinValue;
			}

			tickWords = new string[tickCount + 1];
			for (int i = 0; i < tickWords.Length; i++)
			{
				// Each sum goes through DecimalApproximation, so label strings of 8 or more
				// characters may be shortened.
				tickWords[i] = ChartUtility.DecimalApproximation(offset + showDivinedValue * i) + unit;
			}
		}
    }
}
