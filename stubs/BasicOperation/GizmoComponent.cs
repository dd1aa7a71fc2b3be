// Stand-in for BasicOperation (the editor's operation library): the parts of a 2D gizmo's handle prefab.
using System.Collections.Generic;
using UnityEngine;

namespace BasicOperation
{
    public class GizmoComponent
    {
        // The eight scale balls in GizmoOperateDirection order.
        public List<GameObject> TwoDScaleballSet = new List<GameObject>();
        public RectTransform MoveStep;
        public RectTransform MoveStepLeft;
        public RectTransform MoveStepRight;
        public RectTransform RotateByXAxis;
        public RectTransform RotateByXAxisUp;
        public RectTransform RotateByXAxisDown;
        public RectTransform RotateByYAxis;
        public RectTransform RotateByYAxisUp;
        public RectTransform RotateByYAxisDown;
        public RectTransform RotateByZAxis;
        public RectTransform RotateByZAxisLeft;
        public RectTransform RotateByZAxisRight;
    }
}
