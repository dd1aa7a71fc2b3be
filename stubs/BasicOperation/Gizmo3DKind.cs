// Stand-in for BasicOperation (the editor's operation library): the axes a 3D gizmo can show.
namespace BasicOperation
{
    public enum Gizmo3DKind
    {
        ShowGizmoX, ShowGizmoY, ShowGizmoZ
    }
}
