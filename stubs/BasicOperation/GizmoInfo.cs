// Stand-in for BasicOperation (the editor's operation library): what a rotate gizmo was turning when it was released.
namespace BasicOperation
{
    public class GizmoInfo
    {
        public ControlType controlType;
    }
}
