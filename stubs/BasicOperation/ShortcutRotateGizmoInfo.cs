// Stand-in for BasicOperation (the editor's operation library): a shortcut rotation step.
namespace BasicOperation
{
    public class ShortcutRotateGizmoInfo : ShortcutGizmoInfo
    {
        // Anticlockwise when true.
        public bool addAngle;
        public GIZMOROTDIR rotateDirection;
        public bool rotateSlowly;
    }
}
