// Stand-in for BasicOperation (the editor's operation library): a shortcut move along the view axis.
using UnityEngine;

namespace BasicOperation
{
    public class ShortcutAxisMoveGizmoInfo : ShortcutGizmoInfo
    {
        // Away from the camera when true.
        public bool forward;
        public Vector2 screenPoint;
    }
}
