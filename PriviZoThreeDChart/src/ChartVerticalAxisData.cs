/*
 * Works out the vertical axis of a chart from its table: the bounds, the number of ticks and the
 * unit between them. CalcAxisValue picks plain or stacked extremes by chart type and caps the tick
 * count by the draw area's height. It then calls ChartUtility.CalcVAxisTick twice, and moves the
 * scale down in whole steps when the data goes below the minimum those calls produce. The results
 * live in decimal fields that the float properties read, so CalcAxisValue must run before any
 * property is used. ClusterHistogram reads BoundaryRangeValue, BoundaryMinValue and
 * BoundaryMaxValue to size and place its bars.
 */
using UnityEngine;
using System;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 纵坐标范围数据
    /// </summary>
    [Serializable]
    public class ChartVerticalAxisData
    {
        /// <summary>
        /// 最大值
        /// </summary>
        private decimal boundaryMaxValue = 0.0m;

        /// <summary>
        /// 最小值
        /// </summary>
        private decimal boundaryMinValue = 0.0m;

        /// <summary>
        /// 标志数
        /// </summary>
        private int tickCount = 0;

        /// <summary>
        /// 最大值
        /// </summary>
        public float BoundaryMaxValue
        {
            // The bound is held as a decimal and turned into float only here, when it is read; all
            // of CalcAxisValue works on the decimal values.
            get { return (float)boundaryMaxValue; }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public float BoundaryMinValue
        {
            get { return (float)boundaryMinValue; }
        }        

        /// <summary>
        /// 标志数
        /// </summary>
        public int TickCount
        {
            get { return tickCount; }
        }

        /// <summary>
        /// 主单位
        /// </summary>
        public float MainUnit
        {
            // The span is divided by the tick count. E.g. bounds -20 and 40 with 6 ticks give 60 /
            // 6 = 10 per tick, and the zero fallback at the end of CalcAxisValue gives 1 / 10 =
            // 0.1.
            get { return (float)(this.boundaryMaxValue - this.boundaryMinValue) / this.tickCount; }
        }

        /// <summary>
        /// 范围跨度
        /// </summary>
        public float BoundaryRangeValue
        {
            get { return (float)(boundaryMaxValue - boundaryMinValue); }
        }

        /// <summary>
        /// 计算范围数据
        /// </summary>
        /// <param name="tableValue">Table值</param>
        /// <param name="chartType">图表类型</param>
        /// <param name="childType">子类型</param>
        /// <param name="drawAreaHeight">绘图区高度</param>
        public void CalcAxisValue(float[,] tableValue, ChartType chartType, int childType, float drawAreaHeight) {
            // 是否为沿底座堆积  
            if (chartType == ChartType.Line && childType == (int)LineChartType.StackLineChart)
            {
                // For stacked line charts the table array is passed to
                // ChartUtility.UpGradeTableToStack before the range is measured, so CalcRange sees
                // the array as that call leaves it; it is the caller's own array.
                ChartUtility.UpGradeTableToStack(tableValue);
            }


            float maxValue = 0.0f;
            float minValue = 0.0f;
            float stackMaxValue = 0.0f;
            float stackMinValue = 0.0f;
            // CalcRange returns both the plain extremes and the stacked extremes; the switch below
            // decides which pair the axis is built from.
            ChartTableValueRange.CalcRange(tableValue, chartType, childType, out minValue, out maxValue, out stackMinValue, out stackMaxValue);



            float tempMaxValue = 0.0f;
            float tempMinValue = 0.0f;
            decimal mainUnit = 0.0m;
            int countBeforeAddOne = 1;
            switch (chartType)
            {
                case ChartType.Histogram:
                    // Stacked and percentage-stacked columns take the stacked extremes, and the
                    // cluster cube and cylinder types take the plain ones. Any other histogram
                    // subtype matches no case and leaves both at 0.
                    switch ((HistogramType)childType)
                    {
                        case HistogramType.ClusterGraphCube:
                        case HistogramType.ClusterGraphCylinder:
                            tempMaxValue = maxValue;
                            tempMinValue = minValue;
                            break;
                        case HistogramType.StackedColumnChart:
                            tempMaxValue = stackMaxValue;
                            tempMinValue = stackMinValue;
                            break;
                        case HistogramType.PercentageStackedColumnChart:
                            tempMaxValue = stackMaxValue;
                            tempMinValue = stackMinValue;
                            break;

                    }

                    break;
                // Pie, line and every other chart type use the plain extremes.
                case ChartType.Pie:

                    tempMaxValue = maxValue;
                    tempMinValue = minValue;
                    break;
                case ChartType.Line:
                    tempMaxValue = maxValue;
                    tempMinValue = minValue;
                    break;
                default:
                    tempMaxValue = maxValue;
                    tempMinValue = minValue;
                    break;
            }


            // When all data is negative the top is raised to 0, so the span measured below always
            // reaches from the minimum up to at least zero.
            if (tempMaxValue < 0)
            {
                tempMaxValue = 0.0f;
            }

            int maxTick = 0;
            // The tick limit steps with the draw area height: below 96 gives 1, then one more for
            // each 16 units up to 5 below 160, and 10 from 160 on. E.g. height 150 gives 5.
            if (drawAreaHeight < 96f) {
                maxTick = 1;
            }
            else if (drawAreaHeight < 112f)
            {
                maxTick = 2;
            }
            else if (drawAreaHeight < 128f)
            {
                maxTick = 3;
            }
            else if (drawAreaHeight < 144f)
            {
                maxTick = 4;
            }
            else if (drawAreaHeight < 160f)
            {
                maxTick = 5;
            } else {
                maxTick = 10;
            }
            // The first call is fed the whole data span and writes boundaryMaxValue,
            // countBeforeAddOne and mainUnit. countBeforeAddOne and mainUnit are read again only
            // in the non-negative branch below.
            ChartUtility.CalcVAxisTick((decimal)(tempMaxValue - tempMinValue), maxTick, out boundaryMaxValue, out countBeforeAddOne, out mainUnit); // 取差值为轴范围
            // 刻度数只保留以后，max向上取值
            decimal decimalTempMin;
            // The second call is fed the maximum just produced. It writes tickCount and, through
            // its third output, boundaryMinValue, which the check below compares with the data
            // minimum.
            ChartUtility.CalcVAxisTick(boundaryMaxValue, maxTick, out decimalTempMin, out tickCount, out boundaryMinValue);

            if (tempMinValue < 0) {
                // The scale moves only when the data dips below that value. The step is max /
                // tickCount, and the whole window slides down by enough whole steps to cover the
                // minimum while keeping the step size.
                if ((decimal)tempMinValue < boundaryMinValue) {
                    decimal everyHeight = boundaryMaxValue / tickCount;
                    // E.g. step 10 and minimum -15 give ceil(1.5) = 2 steps, so the bounds become
                    // -20 and max - 20.
                    int absFloorCount = Mathf.CeilToInt(Mathf.Abs(tempMinValue) / (float)everyHeight);
                    boundaryMinValue = -everyHeight * absFloorCount;
                    boundaryMaxValue -= everyHeight * absFloorCount;
                    
                    // After the slide the top may fall short of the data maximum or overshoot it.
                    // These loops add or remove one step and one tick at a time until max is at
                    // least the data maximum but less than one step above it. E.g. 60 with 6 ticks
                    // slid to -20..40, with a data maximum of 40, stays at 40 with 6 ticks.
                    while (tempMaxValue > (float)boundaryMaxValue)
                    {
                        boundaryMaxValue += everyHeight;
                        tickCount++;
                    }
                    while ((decimal)tempMaxValue + everyHeight <= boundaryMaxValue)
                    {
                        boundaryMaxValue -= everyHeight;
                        tickCount--;
                    }

                    
                }
            } else {
                // With no negative data the axis starts at zero. A mainUnit below 0 restores the
                // tick count from the first call, and a tick count of zero or less becomes 2, or 1
                // when maxTick is 1.
                boundaryMinValue = 0.0m;
                if (mainUnit < boundaryMinValue)
                {
                    tickCount = countBeforeAddOne;
                }
                else if (tickCount <= 0) // 图表非常规情况下
                {
                    tickCount = Mathf.Min(2, maxTick);
                }
            }





            // Bounds that meet at zero are widened to 0..1 with 10 ticks, so BoundaryRangeValue
            // and MainUnit read as 1 and 0.1 rather than 0.
            if (boundaryMinValue == boundaryMaxValue)
            {
                if (boundaryMinValue == 0)
                {
                    boundaryMaxValue = 1.0m;
                    tickCount = 10;
                }
                
            }
        }
    }
}
