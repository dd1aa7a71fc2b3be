// Stand-in for BasicOperation (the editor's operation library): what a shortcut operation does to the selection.
namespace BasicOperation
{
    public enum GizmoControlType
    {
        AxisMove, Rotation, ScaleLeft
    }
}
