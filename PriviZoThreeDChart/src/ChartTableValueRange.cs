/*
 * Derives value ranges from a chart table whose first index is the row and second the column.
 * CalcRange gives the overall cell minimum and maximum, plus the deepest per-row negative sum and
 * largest per-row positive sum used by stacked layouts. The two RowValues methods return those
 * per-row sums as arrays, and the column method sums absolute values down each column.
 */
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    public class ChartTableValueRange
    {
		public static void CalcRange(float[,] tableValues, ChartType chartType, int childType, out float minValue, out float maxValue, out float rowMinValue, out float rowMaxValue)
		{
			// The sentinels are replaced by the first cell. On an empty table, minValue is later
			// clamped to 0 while maxValue stays float.MinValue.
			minValue = float.MaxValue;
			maxValue = float.MinValue;
			rowMinValue = 0f;
			rowMaxValue = 0f;

			int width = tableValues.GetLength(0);
			int height = tableValues.GetLength(1);

			for (int i = 0; i < width; i++)
			{
				// Row [3, -2, 5] gives a positive sum of 8 and a negative sum of -2. rowMinValue
				// and rowMaxValue start at 0, so rowMinValue is never positive and rowMaxValue
				// never negative.
				float rowPositiveSum = 0f;
				float rowNegativeSum = 0f;

				for (int j = 0; j < height; j++)
				{
					float value = tableValues[i, j];
					if (value > maxValue)
						maxValue = value;
					if (value < minValue)
						minValue = value;

					// stacked
					if (value > 0f)
						rowPositiveSum += value;
					else if (value < 0f)
						rowNegativeSum += value;
				}

				// stacked
				if (rowNegativeSum < rowMinValue)
					rowMinValue = rowNegativeSum;
				if (rowPositiveSum > rowMaxValue)
					rowMaxValue = rowPositiveSum;

				// A pie chart reads only its first row, so the scan stops after row 0.
				if (IsSingleRow(chartType))
					break;
			}

			// The minimum is clamped so the range includes zero; cells 3 to 9 give minValue 0 and
			// maxValue 9.
			if (minValue > 0f)
				minValue = 0f;
		}

		public static float[] PositiveRowValues(float[,] tableValues)
		{
			int row = tableValues.GetLength(0);
			int column = tableValues.GetLength(1);

			float[] rowValues = new float[row];

			for (int i = 0; i < row; i++)
			{
				float rowPositiveSum = 0f;
				for (int j = 0; j < column; j++)
				{
					if (tableValues[i, j] > 0f)
						rowPositiveSum += tableValues[i, j];
				}

				rowValues[i] = rowPositiveSum;
			}

			return rowValues;
		}

		public static float[] NegativeRowValues(float[,] tableValues)
		{
			int row = tableValues.GetLength(0);
			int column = tableValues.GetLength(1);

			float[] rowValues = new float[row];

			for (int i = 0; i < row; i++)
			{
				float rowNegativeSum = 0f;
				for (int j = 0; j < column; j++)
				{
					if (tableValues[i, j] < 0f)
						rowNegativeSum += tableValues[i, j];
				}

				rowValues[i] = rowNegativeSum;
			}

			return rowValues;
		}

		public static float[] CalcColumnValuesIgnoreSign(float[,] tableValues)
		{
			int row = tableValues.GetLength(0);
			int column = tableValues.GetLength(1);

			float[] columnValues = new float[column];

			for (int i = 0; i < column; i++)
			{
				float columnSum = 0f;
				for (int j = 0; j < row; j++)
				{
					// The loops are swapped here: i walks columns and j walks rows, so a column
					// holding 2 and -3 sums to 5.
					columnSum += Mathf.Abs(tableValues[j, i]);
				}

				columnValues[i] = columnSum;
			}

			return columnValues;
		}

		static bool IsSingleRow(ChartType chartType)
		{
			return (chartType == ChartType.Pie);
		}
    }
}
