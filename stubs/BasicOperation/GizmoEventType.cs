// Stand-in for BasicOperation (the editor's operation library): what happened to a gizmo.
namespace BasicOperation
{
    public enum GizmoEventType
    {
        Press, StartOper, EndOper, Enable, Disable, Hide, SelectObject, SelectObjects
    }
}
