// Stand-in for BasicOperation (the editor's operation library): how the library's keyboard shortcuts behave.
namespace BasicOperation
{
    public class ShortcutConfig
    {
        public bool isSupportShortcut;
        public bool handlePositionAdapt;
        public bool limitMoveStepRange;
        public float moveShortcutDelta = 0.1f;
    }
}
