/*
 * Helpers shared by the chart builders. CreateChart sizes the draw area paddings from the axis
 * text, recomputes the vertical axis and dispatches to a generator per chart type. It then clears
 * the static material array that GetCategoryDataColumnMaterial fills on its first call, so every
 * material request within one build gets the same array. The class also assigns palette colours to
 * material entries and builds FlyingText3D objects, reusing them by child index. It shifts child
 * transforms by the chart size and paddings, sizes bars, and picks vertical axis tick counts and a
 * rounded maximum in CalcVAxisTick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PriviZo.FlyingText3D;
using System;

namespace PriviZo.ThreeDChart
{
    public class ChartUtility
    {
		/// <summary>
		/// Filled by GetCategoryDataColumnMaterial. While it is non-null it is returned as is,
		/// whatever chart id or material list is passed, until ClearTempMaterial resets it.
		/// </summary>
		static Material[] _tempMaterial = null;
		public static void ClearTempMaterial()
		{
			_tempMaterial = null;
		}

		/// <summary>
		/// 中心为原点，绘制图表
		/// 返回的chart有设置特殊的layer
		/// </summary>
		/// <param name="chartInfo"></param>
		/// <returns></returns>
		public static GameObject CreateChart(GameObject chartObj, ChartInfo chartInfo)
		{
			// rest padding
			chartInfo.leftPadding = chartInfo.rightPadding = chartInfo.topPadding = chartInfo.bottomPadding = SingletonBase<ChartConfig>.Instance.defaultDrawAreaPadding;

			// occupy axis value text space
			if (IsShowAxis(chartInfo))
			{
				float occupyWidth, occupyHeight;
				// Only the label width is used, widening the left padding. The labels come from
				// the vertical axis data as it stands before CalcAxisValue below recomputes it.
				ChartVerticalAxis2D_Text.Occupy(chartInfo, out occupyWidth, out occupyHeight);
				chartInfo.leftPadding += occupyWidth;

				float occupyWight, occupyHeight2;
				// Only the horizontal axis label height is kept, for the bottom padding.
				ChartHorizontalAxis2D_Text.Occupy(chartInfo, out occupyWight, out occupyHeight2);
				chartInfo.bottomPadding += occupyHeight2;

				// The depth is scaled by sqrt(3)/2, about 0.866, before it widens the top and
				// right paddings; a depth of 10 adds about 8.66 plus axisModelPadding to each.
				float depth = (Mathf.Sqrt(3) * 0.5f * chartInfo.GetDepth());
				chartInfo.topPadding += depth + SingletonBase<ChartConfig>.Instance.axisModelPadding;
				chartInfo.rightPadding += depth + SingletonBase<ChartConfig>.Instance.axisModelPadding;
			}
			// This runs after all four paddings are set and passes the draw area height to the
			// axis calculation.
			chartInfo.chartVerticalAxisData.CalcAxisValue(chartInfo.table.GetTableValues(), chartInfo.chartType, chartInfo.childChartIndex, chartInfo.DrawAreaHeight);

			// create graph with chart type
			GenerateChartBase generateChart = null;

			switch (chartInfo.chartType)
			{
			case ChartType.Histogram:
				{
					generateChart = new GenerateHistogramGraph();
				}
				break;

			case ChartType.Pie:
				{
					generateChart = new GeneratePieChart();
				}
				break;

			case ChartType.Line:
				{
					generateChart = new GenerateLineChart();
				}
				break;
			default:
				break;
			}

			// An unhandled chart type yields a fresh empty GameObject rather than the chartObj
			// passed in, and the material array is left as it was.
			if (generateChart == null)
			{
				Debug.LogError("Create 3D Chart: Can't parse the chart. chart type value is " + ((int)chartInfo.chartType));
				return new GameObject();
			}

			chartObj = generateChart.GetChart(chartObj, chartInfo);
			AppUtility.SetLayer(chartObj, LayerMask.NameToLayer("TransparentFX"), true);

			// Clearing here makes the next chart build its own material array instead of receiving
			// this one.
			ClearTempMaterial();

			return chartObj;
		}

		/// <summary>
		/// 解析颜色，更新chart菜单颜色到datacolumn的材质上
		/// </summary>
		/// <param name="chartInfo"></param>
		public static void ParseChartInfoColor(ChartInfo chartInfo)
		{
			// Pie charts get one solid colour entry per table row, other charts one gradient entry
			// per table column. Entries are inserted at the front in order, so entries already in
			// the list move back.
			if (chartInfo.chartType == ChartType.Pie)
			{
				for (int i = 0; i < chartInfo.table.rowCount; i++)
				{
					ChartMaterialInfo newMatInfo = new ChartMaterialInfo();
					newMatInfo.materialType = ChartMaterialType.Color;
					newMatInfo.color1 = DataColumnSolidColor(i);

					chartInfo.materials.Insert(i, newMatInfo);

					// After each insert, every later entry of the same material type is recoloured
					// by its new index, so palette colours follow list positions. A list holding
					// one Color entry, for a two-row pie, ends with three entries coloured by
					// palette indexes 0, 1 and 2.
					for (int j = i + 1; j < chartInfo.materials.Count; j++)
					{
						ChartMaterialInfo contain = chartInfo.materials[j];
						if (contain.materialType == ChartMaterialType.Color)
						{
							contain.color1 = DataColumnSolidColor(j);
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < chartInfo.table.columnCount; i++)
				{
					ChartMaterialInfo newMatInfo = new ChartMaterialInfo();
					newMatInfo.materialType = ChartMaterialType.Gradient;
					Color32 color1, color2;
					DataColumnGradientColor(i, out color1, out color2);
					newMatInfo.color1 = color1;
					newMatInfo.color2 = color2;

					chartInfo.materials.Insert(i, newMatInfo);

					for (int j = i + 1; j < chartInfo.materials.Count; j++)
					{
						ChartMaterialInfo contain = chartInfo.materials[j];
						if (contain.materialType == ChartMaterialType.Gradient)
						{
							DataColumnGradientColor(j, out color1, out color2);
							contain.color1 = color1;
							contain.color2 = color2;
						}
					}
				}
			}
		}

		public static Material[] GetCategoryDataColumnMaterial(string chartId, ChartType chartType, List<ChartMaterialInfo> materialInfos, int columnLength)
		{
			if (_tempMaterial == null)
			{
				// Only min(materialInfos.Count, columnLength) materials are made; 5 infos for 3
				// columns give 3 materials and a warning.
				int length = materialInfos.Count <= columnLength ? materialInfos.Count : columnLength;
				if (materialInfos.Count != columnLength)
				{
					Debug.LogWarning("MaterialInfos cout not equal columnlength.");
				}
				_tempMaterial = new Material[length];
				for (int i = 0; i < length; i++)
				{
					ChartMaterialInfo materialInfo = materialInfos[i];
					// A material found in the pool is used and removed from the pool in the else
					// branch. Otherwise a clone of the config's gradient material is set up by
					// type and pooled under this chart id and info.
					Material material = ChartMaterialPool.Get(chartId, materialInfo);
					if (material == null)
					{
						material = GameObject.Instantiate(SingletonBase<ChartConfig>.Instance.ChartGradientMaterial);

						switch (materialInfo.materialType)
						{
						case ChartMaterialType.Texture:
							{
								// A texture key missing from textureColors leaves the clone with
								// the template's own colours and texture. A present key whose
								// texture is null is logged but still assigned.
								if (ChartTemplateData.textureColors.ContainsKey(materialInfo.texture))
								{
									material.SetColor("_Color", Color.white);
									material.SetColor("_ColorTop", Color.white);
									material.SetColor("_ColorBottom", Color.white);

									Texture texture = ChartTemplateData.textureColors[materialInfo.texture];
									if (texture == null)
									{
										Debug.LogError("Set chart texture material: Not find texture resource. texture path is " + materialInfo.texture);
									}
									material.SetTexture("_MainTex", texture);
								}
							}
							break;
						case ChartMaterialType.Gradient:
							{
								material.SetColor("_Color", Color.white);
								material.SetColor("_ColorTop", materialInfo.color1);
								material.SetColor("_ColorBottom", materialInfo.color2);
							}
							break;
						// Solid colours use the gradient material with both ends set to color1,
						// and unknown types fall back to this case.
						case ChartMaterialType.Color:
						default:
							{
								material.SetColor("_Color", Color.white);
								material.SetColor("_ColorTop", materialInfo.color1);
								material.SetColor("_ColorBottom", materialInfo.color1);
							}
							break;
						}

						ChartMaterialPool.Set(chartId, materialInfo, material);
					}
					else
					{
						ChartMaterialPool.Delete(chartId, materialInfo);
					}

					if (material == null)
					{
						Debug.LogWarning("Chart material is null.");
					}
					_tempMaterial[i] = material;
				}
				return _tempMaterial;
			}
			else
			{
				return _tempMaterial;
			}
		}

		public static TextInfo GetTextInfo(float fontSize, string text, Justify justify = Justify.Center, bool hasBorder = false, float maxWidth = 0f)
		{
			// Text is laid out as one horizontal run of unlimited line width with automatic
			// adjustment; hasBorder turns on both horizontal and vertical padding.
			TextInfo tInfo = TextInfo.DefaultTextInfo();
			tInfo.richInfo.size = fontSize;
			tInfo.textWidth = 0f;
			tInfo.textHeight = 0f;
			tInfo.textDirection = TextDirection.Horizontal;
			tInfo.textAdaption = TextAdaption.AutoAdjustAll;
			tInfo.isInfinityLineWidth = true;

			tInfo.padding.hasHorizontalPadding = hasBorder;
			tInfo.padding.hasVerticalPadding = hasBorder;
			tInfo.maxWidth = maxWidth;

			tInfo = ParseText(text, tInfo, justify);

			return tInfo;
		}

		public static TextInfo ParseText(string text, TextInfo textInfo, Justify justify)
		{
			List<CharInfo> charList = AnalysisUtility.ParseText(text);

			// 设置默认文本大小
			for (int i = 0; i < charList.Count; i++)
			{
				// Each character gets textInfo.size, overwriting whatever size the parse gave it.
				charList[i].richInfo.size = textInfo.size;
			}
			//分段落
			List<List<CharInfo>> paragraphs = ParagraphHelper.SplitParagraph(charList);

			// Each paragraph from SplitParagraph becomes one Paragraph with the given
			// justification, the global line spacing and no numbering. The resulting list replaces
			// the textInfo's paragraphs.
			List<Paragraph> paragraphInfos = new List<Paragraph>(paragraphs.Count);
			for (int i = 0; i < paragraphs.Count; i++)
			{
				Paragraph para = new Paragraph();
				para.index = 0;
				para.justify = justify;
				para.lineSpacing = Text3DSetting.LineSpacing;
				para.textNumberInfo.NumberType = TextNumberType.None;

				para.InsertCharInfo(paragraphs[i], 0);
				paragraphInfos.Add(para);
			}
			textInfo.paragraphInfo = paragraphInfos;
			textInfo.text = text;

			textInfo.paragraphExtend.justify = justify;

			return textInfo;
		}

		public static string FloatToString(float resultValue)
		{
			// The "r" round-trip format writes very small magnitudes in exponent form, such as
			// 1E-05. Those become "0", while exponent forms with "E+" are kept.
			string value = resultValue.ToString("r");

			// flying text not support "E-" type number
			if (value.Contains("E-"))
			{
				value = "0";
			}

			return value;
		}

		public static Color32 DataColumnSolidColor(int index)
		{
			// The palette index wraps; with 8 colours, index 10 takes colour 2.
			index = index % ChartTemplateData.solidColors.Count;

			return ChartTemplateData.solidColors[index];
		}

		public static void DataColumnGradientColor(int index, out Color32 color1, out Color32 color2)
		{
			// Wraps the same way as DataColumnSolidColor.
			index = index % ChartTemplateData.gradientColors.Count;

			GradientColor gColor = ChartTemplateData.gradientColors[index];
			color1 = gColor.color1;
			color2 = gColor.color2;
		}

		/// <summary>
		/// 以原点为中心的模型移到左下角为原点
		/// </summary>
		/// <param name="chartInfo"></param>
		/// <param name="parentTran"></param>
		public static void ToCenter(ChartInfo chartInfo, Transform parentTran)
		{
			// Each direct child, without recursion, is moved by half the chart width and height,
			// then by the padding offset. A 200 by 100 chart moves each child by (-100, -50)
			// first.
			int childCount = parentTran.childCount;
			for (int i = 0; i < childCount; i++)
			{
				Transform axis = parentTran.GetChild(i);

				// base center
				axis.localPosition += new Vector3(-chartInfo.width * 0.5f, -chartInfo.height * 0.5f, 0);

				OffsetPadding(chartInfo, axis);
			}
		}

		/// <summary>
		/// Shifts by half the left-right and bottom-top padding differences; left 40 and right 10
		/// move the transform 15 to the right.
		/// </summary>
		public static void OffsetPadding(ChartInfo chartInfo, Transform tran)
		{
			// padding offset
			tran.localPosition += new Vector3((chartInfo.leftPadding - chartInfo.rightPadding) * 0.5f,
					(chartInfo.bottomPadding - chartInfo.topPadding) * 0.5f,
					0f);
		}

		/// <summary>
		///  取决于row与datacolumn的宽度
		/// </summary>
		/// <param name="chartWidth"></param>
		/// <param name="rowLength"></param>
		/// <param name="dataColumnCount"></param>
		/// <param name="categoryWidth"></param>
		/// <param name="padding"></param>
		public static void CategoryWidth(float chartWidth, int rowLength, int dataColumnCount, out float categoryWidth, out float padding)
		{
			categoryWidth = 0f;
			padding = 0f;

			// rowLength is an int, so this catches zero and negatives; both outputs then stay 0.
			if (rowLength <= 0f)
			{
				Debug.LogError("Column Count is zero.");
				return;
			}

			// 80f keeps the division in floating point. Mathf.Lerp clamps its factor to 0..1, so
			// the share of chart width runs from 0.32 to 0.95. For 4 rows of 5 series, 20/80 =
			// 0.25 gives a share of 0.4775, and a width of 100 gives categoryWidth 11.9375.
			float percentage = (rowLength * dataColumnCount) / 80f;

			// 系列越多，标签越细
			percentage = Mathf.Lerp(0.32f, 0.95f, percentage);
			categoryWidth = (percentage * chartWidth) / rowLength;

			// 避免三维柱子靠得太近看起来不好看
			// 大于1，才增加偏移量
			if (categoryWidth > 1f)
			{
				percentage = (rowLength * dataColumnCount) / 80f;
				if (percentage > 1f)
				{
					percentage = 1f;
				}
				// Padding shrinks as rows times series grows and is 0 from 80 on. For the example
				// above it is barPaddingPercent * 11.9375 * 0.75.
				padding = (SingletonBase<ChartConfig>.Instance.barPaddingPercent * categoryWidth) * (1 - percentage);
			}
		}

		public static Transform GetNode(string nodeName, Transform nodeParent)
		{
			// Transform.Find with a plain name looks only at direct children. A missing node is
			// created under the parent with worldPositionStays false, so its local position,
			// rotation and scale are identity.
			Transform node = nodeParent.Find(nodeName);
			if (node == null)
			{
				GameObject nodeObj = new GameObject(nodeName);
				node = nodeObj.transform;
				node.SetParent(nodeParent, false);
			}

			return node;
		}

		public static Transform GetNode(string nodeName, Transform nodeParent, out bool isNew)
		{
			Transform node = nodeParent.Find(nodeName);
			isNew = false;
			if (node == null)
			{
				GameObject nodeObj = new GameObject(nodeName);
				node = nodeObj.transform;
				node.SetParent(nodeParent, false);
				isNew = true;
			}

			return node;
		}

		public static void DestroyChildFrom(int startIndex, Transform tran)
		{
			// Walking from the last child down keeps the remaining indices valid while
			// DestroyImmediate removes children at once; children before startIndex are kept.
			for (int i = tran.childCount - 1; i >= startIndex; i--)
			{
				GameObject.DestroyImmediate(tran.GetChild(i).gameObject);
			}
		}

		public static Transform FindParent(Transform tran, string parentName)
		{
			if (tran == null) return null;

			// tran itself is checked first, then each ancestor. The loop ends once a transform has
			// no parent, so the root is never compared by name and a match there returns null.
			while (tran.parent != null)
			{
				if (tran.name == parentName)
					return tran;

				tran = tran.parent;
			}

			return null;
		}

		public static bool IsPercentageStacked(ChartInfo chartInfo)
		{
			switch (chartInfo.chartType)
			{
			case ChartType.Histogram:
				// Only childChartIndex 4 of a histogram counts as percentage stacked.
				if (chartInfo.childChartIndex == 4)
					return true;
				else
					return false;
			case ChartType.Line:
				return false;
			case ChartType.Pie:
				return false;
			default:
				return false;
			}
		}

		public static bool IsShowAxis(ChartInfo chartInfo)
		{
			switch (chartInfo.chartType)
			{
			case ChartType.Histogram:
				return true;
			case ChartType.Pie:
				return false;
			case ChartType.Line:
				return true;
			default:
				return false;
			}
		}

		public static T GetComponent<T>(GameObject g) where T : Component
		{
			T t = g.GetComponent<T>();
			if (t == null)
			{
				t = g.AddComponent<T>();
			}

			return t;
		}


		[Obsolete("Please use  CalcVAxisTick(decimal boundaryMaxValue, int tickMaxCount, out decimal idealBoundaryMaxValue, out int tickCount, out decimal boundaryMinValue) replace.")]
		public static void CalcVAxisTick(decimal boundaryMaxValue, out decimal idealBoundaryMaxValue, out int tickCount, out decimal boundaryMinValue)
		{
			// Forwards with tickMaxCount 10.
			CalcVAxisTick(boundaryMaxValue, 10, out idealBoundaryMaxValue, out tickCount, out boundaryMinValue);
		}


		public static void CalcVAxisTick(decimal boundaryMaxValue, int tickMaxCount, out decimal idealBoundaryMaxValue, out int tickCount, out decimal boundaryMinValue)
		{
			// tempValue is a rescaled copy of the maximum, and scale maps it back. Values of 100
			// or more keep two integer digits (1234 becomes 12.34, scale 100). Values from 1 to 5
			// are multiplied by 10 (3.2 becomes 32, scale 0.1). Values below 1 are raised past
			// their leading zeros (0.042 becomes 42, scale 0.001). Other positive values keep
			// scale 1.
			decimal scale = 1.0m;

			decimal tempValue = boundaryMaxValue;
			if (tempValue >= 100)
			{
				int magnitude = (int)Mathf.Pow (10, (int)Mathf.Log10 ((float)tempValue) - 1);
				tempValue /= magnitude;
				scale = magnitude;
			}
			else if (tempValue <= 5.0m && tempValue >= 1.0m)
			{
				tempValue *= 10;
				scale = 0.1m;
			}
			else if (tempValue < 1.0m && tempValue > 0.0m)
			{
				int integerDigit, decimalDigit;
				GetDigit(tempValue, out integerDigit, out decimalDigit);
				tempValue *= (decimal)Mathf.Pow(10, decimalDigit);
				scale *= (decimal)Mathf.Pow(0.1f, decimalDigit);

				if (tempValue <= 5.0m)
				{
					tempValue *= 10;
					scale *= 0.1m;
				}
			}
			else if (tempValue <= 0m)
			{
				Debug.LogWarning("Chart Table: Boundary max value less than zero." + tempValue);
			}

			bool hasHalfValue = false;
			// Above 20, tempValue is rounded up to the next multiple of 10, or to the next 5 when
			// the remainder is at most 5 and the tens digit is below 5. 32 becomes 35 and sets
			// hasHalfValue, 62 becomes 70, 87 becomes 90, and exact multiples of 10 stay.
			if (tempValue > 20)
			{
				int v = Mathf.FloorToInt(((float)tempValue) * 0.1f);
				decimal s = tempValue - v * 10;
				if (s > 0 && s < 10)
				{
					if (s <= 5)
					{
						if (v < 5)
						{
							tempValue = (decimal)v * 10 + 5;
							hasHalfValue = true;
						}
						else
						{
							tempValue = (decimal)(v + 1) * 10;
						}
					}
					else
					{
						tempValue = (decimal)(v + 1) * 10;
					}
				}
			}

			// 坐标轴的间隔一般是由5~9
			int lowestTickCount = (hasHalfValue) ? 5 : 6;
			if (lowestTickCount > tickMaxCount)
				lowestTickCount = tickMaxCount;

			boundaryMinValue = 0m;
			tickCount = -1;
			decimal minDiffDigit = decimal.MaxValue;

			idealBoundaryMaxValue = boundaryMaxValue;
			// Each tick count i divides tempValue into steps, scales each step by a power of ten
			// from GetDigit and rounds it to rebuild a candidate maximum. Candidates reaching
			// boundaryMaxValue compete on rounding error, and later ties replace earlier ones
			// except at i = 10. For 87 (rounded to 90), 6 ticks give step 15, rounded to 20, so
			// 120. 9 ticks give step 10 exactly, so 90. 10 ticks tie at 90 but are skipped, so the
			// result is 90 with 9 ticks.
			for (int i = lowestTickCount; i <= tickMaxCount; i++)
			{
				decimal v = tempValue / i;
				int integerDigit, decimalDigit;
				GetDigit(v, out integerDigit, out decimalDigit);

				decimal unit = 1m;
				if (v >= 1.0m)
				{
					unit = (decimal)Mathf.Pow(10, integerDigit);
				}
				else if (decimalDigit > 1)
				{
					unit = (decimal)Mathf.Pow(0.1f, decimalDigit);
				}

				v /= unit;
				decimal v1 = (decimal)Mathf.Round((float)v);

				decimal v2 = v1 * i * unit * scale;

				if (v2 >= boundaryMaxValue)
				{
					decimal diff = (decimal)Mathf.Abs((float)v - (float)v1);
					if (diff < minDiffDigit)
					{
						idealBoundaryMaxValue = v2;
						minDiffDigit = diff;
						tickCount = i;
						// This is the input minus the chosen maximum, so it is 0 or negative; 87 -
						// 90 gives -3.
						boundaryMinValue = boundaryMaxValue - v2;
					}
					else if (i != 10 && diff == minDiffDigit)
					{
						idealBoundaryMaxValue = v2;
						tickCount = i;
						boundaryMinValue = boundaryMaxValue - v2;
					}
				}
			}

			// 0 here means a candidate matched the input exactly or none reached it. A maximum of
			// 0 gets 1. Anything else is retried raised by 1% (90 as 90.9), taking only
			// idealBoundaryMaxValue from the retry while tickCount and boundaryMinValue stay from
			// this pass.
			if (boundaryMinValue == 0m)
			{
				// 考虑如果全部都为负
				if (boundaryMaxValue == 0m)
				{
					idealBoundaryMaxValue = 1.0m;
					return;
				}
				int cout;
				decimal newBoundaryMinValue;
				CalcVAxisTick(boundaryMaxValue + (boundaryMaxValue * 0.01m), tickMaxCount, out idealBoundaryMaxValue, out cout, out newBoundaryMinValue);
			}
		}

		/// <summary>
		/// integerDigit is the integer digit count minus one (125.5 gives 2, values below 1 give
		/// 0). decimalDigit is the 1-based position of the first non-zero digit after the point
		/// (0.042 gives 2, whole numbers give 0). The invariant culture keeps the '.' the split
		/// needs.
		/// </summary>
		static void GetDigit(decimal floatValue, out int integerDigit, out int decimalDigit)
		{
			var splitStr = floatValue.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');
			integerDigit = 0;
			if (floatValue >= 1.0m)
			{
				integerDigit = (int)Mathf.Log10(float.Parse(splitStr[0]));
			}

			decimalDigit = 0;
			if (splitStr.Length > 1)
			{
				for (int i = 0; i < splitStr[1].Length; i++)
				{
					if (splitStr[1][i] != '0')
					{
						decimalDigit = i + 1;
						break;
					}
				}
			}
		}

		/// <summary>
		/// 解决精度问题
		/// </summary>
		/// <param name="floatValue">Float value.</param>
		public static string DecimalApproximation(float floatValue)
		{
			// The sign is removed before the length test and restored at the end, so a negative
			// value is shortened like its magnitude.
			bool isNegative = false;
			if (floatValue < 0f)
			{
				isNegative = true;
				floatValue = Mathf.Abs(floatValue);
			}

			string result = floatValue.ToString();

			// For strings of 8 or more characters, the value is nudged by 0.1 to the power (length
			// - 2), up first and then down. The first shorter string wins, and if neither is
			// shorter the original stays. A 9-character string is nudged by 0.1^7.
			if (result.Length >= 8)
			{
				int zeroCount = result.Length - 2;
				float addValue = Mathf.Pow(0.1f, zeroCount);
				float t = floatValue + addValue;
				string tStr = t.ToString();
				if (tStr.Length < result.Length)
				{
					result = tStr;
				}
				else
				{
					t = floatValue - addValue;
					tStr = t.ToString();
					if (tStr.Length < result.Length)
					{
						result = tStr;
					}
				}
			}

			if (isNegative)
			{
				result = "-" + result;
			}

			return result;
		}

        public static GameObject CreateTextTip(Transform textParent, string text, int index, Justify justify = Justify.Center, bool hasBorder = false, float maxWidth = 0f)
		{
			GameObject textObj = null;
			// A non-negative index in range reuses that child, and a negative index reuses the
			// first TextObjectInfo found on textParent or below. Any other index, or nothing
			// found, creates a new text object parented without keeping its world position.
			if (index >= 0 && index < textParent.childCount)
			{
				textObj = textParent.GetChild(index).gameObject;
			}
			else if (index < 0)
			{
				TextObjectInfo textInfo = textParent.GetComponentInChildren<TextObjectInfo>();
				if (textInfo != null)
				{
					textObj = textInfo.gameObject;
				}
			}

			if (textObj == null)
			{
				TextInfo textInfo = GetTextInfo(SingletonBase<ChartConfig>.Instance.chartDataColumnTextSize, text, justify, hasBorder, maxWidth);

				textObj = FlyingText.GetObject(null, null, textInfo);
				textObj.transform.SetParent(textParent, false);
			}
			else
			{
				// 图片字符会导致编辑器一直调用ImageCharFlyingText的update
				if (textObj.GetComponent<TextObjectInfo>().text != text)
				{
					TextInfo textInfo = GetTextInfo(SingletonBase<ChartConfig>.Instance.chartDataColumnTextSize, text, justify, hasBorder, maxWidth);
					textObj = FlyingText.GetObject(textObj, null, textInfo);
					textObj.transform.SetParent(textParent, false);
					// The rebuilt object is put back at position index, so later calls with the
					// same index find it again.
					textObj.transform.SetSiblingIndex(index);
				}
			}

			return textObj;
		}

		public static DataColumn GetDataColumn(int rowIndex, int columnIndex, ChartInfo chartInfo, GameObject chartRoot)
		{
			Transform drawArea = AppUtility.FindDeepChild(chartRoot, "DrawArea");
			if (drawArea != null)
			{
				// Searches every DataColumn under the DrawArea that AppUtility.FindDeepChild
				// returns and gives the first with both indices matching; null if there is none or
				// no DrawArea.
				DataColumn[] dataColumnArray = drawArea.GetComponentsInChildren<DataColumn>();
				for (int i = 0; i < dataColumnArray.Length; i++)
				{
					if (dataColumnArray[i].rowIndex == rowIndex && dataColumnArray[i].columnIndex == columnIndex)
					{
						return dataColumnArray[i];
					}
				}
			}

			return null;
		}

		public static void CopyCollider(GameObject from, GameObject target, bool adjustPosition = true)
		{
			BoxCollider[] fromColliders = from.GetComponents<BoxCollider>();
			BoxCollider[] toColliders = target.GetComponents<BoxCollider>();
			// Source and target BoxColliders are paired by order: existing target colliders are
			// reused, missing ones are added and extra ones are left alone. With adjustPosition,
			// centre (0,1,0) on a source at local (2,0,0) becomes (2,1,0).
			for (int i = 0; i < fromColliders.Length; i++)
			{
				BoxCollider toCollider;
				if (i < toColliders.Length)
				{
					toCollider = toColliders[i];
				}
				else
				{
					toCollider = target.gameObject.AddComponent<BoxCollider>();
				}
				toCollider.center = (adjustPosition) ? fromColliders[i].center + from.transform.localPosition : fromColliders[i].center;
				toCollider.size = fromColliders[i].size;

				// Object.Destroy removes the source collider only at the end of the frame, so it
				// still exists until then.
				UnityEngine.GameObject.Destroy(fromColliders[i]);
			}
		}

        // 当target是累计百分比的时候，需要修改data以对齐位置
		public static void UpGradeTableToStack(float[,] table)
		{
			// Each row becomes running totals in place, so row [2, 3, 5] becomes [2, 5, 10] in the
			// caller's array.
			for (int i = 0; i < table.GetLength(0); i++)
			{
				for (int j = 1; j < table.GetLength(1); j++)
				{
					table[i, j] += table[i, j - 1];
				}
			}
		}
    }
}
