// Stand-in for BasicOperation (the editor's operation library): the screen rectangle the 2D gizmo frames.
using UnityEngine;

namespace BasicOperation
{
    public struct GizmoControlBounds
    {
        public Vector3 upperLeft;
        public Vector3 upperRight;
        public Vector3 lowerLeft;
        public Vector3 lowerRight;
        public Vector3 middleCenter;
        public Vector3 offset;
        public float width;
        public float height;
    }
}
