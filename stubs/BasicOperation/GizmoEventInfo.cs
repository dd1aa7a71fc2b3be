// Stand-in for BasicOperation (the editor's operation library): one mouse event on a gizmo handle.
using UnityEngine;

namespace BasicOperation
{
    public class GizmoEventInfo
    {
        public GameObject currentGizmo;
        public GizmoKind gizmoKind;
        public Vector3 pressPos;
        public Vector3 nowPos;
    }
}
