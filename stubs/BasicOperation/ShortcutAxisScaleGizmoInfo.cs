// Stand-in for BasicOperation (the editor's operation library): a shortcut scale step.
namespace BasicOperation
{
    public class ShortcutAxisScaleGizmoInfo : ShortcutGizmoInfo
    {
        public GizmoOperateDirection operateDirection;
        public PrevScaleInfo[] prevScaleInfos;
        public bool isExpand;
        public bool isSlowly;
    }
}
