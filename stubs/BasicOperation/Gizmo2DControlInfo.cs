// Stand-in for BasicOperation (the editor's operation library): a 2D gizmo attached to the selection.
using UnityEngine;

namespace BasicOperation
{
    public class Gizmo2DControlInfo
    {
        public GameObject gizmoObj;
    }
}
