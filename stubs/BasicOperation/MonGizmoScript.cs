// Stand-in for BasicOperation (the editor's operation library): the behaviour on a 2D gizmo object.
using UnityEngine;

namespace BasicOperation
{
    public class MonGizmoScript : MonoBehaviour
    {
        public GizmoComponent GizmoComponent = new GizmoComponent();
    }
}
