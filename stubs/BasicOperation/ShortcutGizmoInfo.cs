// Stand-in for BasicOperation (the editor's operation library): what a keyboard shortcut operates on.
using UnityEngine;

namespace BasicOperation
{
    public class ShortcutGizmoInfo
    {
        public GameObject[] allObjs;
        public GameObject controlObj;
        public GizmoControlBounds screenBounds;
        public Camera camera;
        public GizmoControlType controlType;
    }
}
