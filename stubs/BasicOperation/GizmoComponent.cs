// Stand-in for BasicOperation (the editor's operation library): the parts of a 2D gizmo's handle prefab.
using UnityEngine;

namespace BasicOperation
{
    public class GizmoComponent
    {
        public RectTransform MoveStep;
    }
}
