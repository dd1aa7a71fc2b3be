using UnityEngine;

namespace PriviZo.ThreeDChart
{
    public class PieChartControlInfo
    {
        public ChartInfo chartInfo;
        public Transform controlTran;
        public Transform dataColumnTran;
        public int rowIndex;
        public int columnIndex;
        public float oldValue;
        public float newValue;
        public float oldAngle;
        public float newAngle;
        public float outerCircleRadius;
        public float innerCircleRadius;
        public float depth;
        public bool isClockwiseIncreasing;
        public bool isReverse;
    }
}
