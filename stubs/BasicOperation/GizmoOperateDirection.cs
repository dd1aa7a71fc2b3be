// Stand-in for BasicOperation (the editor's operation library): the gizmo handle a drag holds.
namespace BasicOperation
{
    public enum GizmoOperateDirection
    {
    }
}
