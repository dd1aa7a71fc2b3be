using UnityEngine;

namespace PriviZo.ThreeDChart
{
    public class ChartControlInfo
    {
        public ChartInfo chartInfo;
        public Transform controlTran;
        public Transform dataColumnTran;
        public int rowIndex;
        public int columnIndex;
        public float oldHeight;
        public float newHeight;
        public float width;
        public float depth;
        public float dragValue;
        public bool isLeftControl;
    }
}
