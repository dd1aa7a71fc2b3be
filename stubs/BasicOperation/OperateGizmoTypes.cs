// Stand-in for BasicOperation (the editor's operation library): which gizmo an object takes.
namespace BasicOperation
{
    public enum OperateGizmoTypes
    {
        FirstGizmoType, Gizmo2D, Gizmo3D, OperateToolGizmo
    }
}
