// Stand-in for BasicOperation (the editor's operation library): the axis a rotate gizmo turns about.
namespace BasicOperation
{
    public enum ControlType
    {
        None, RotateX, RotateY, RotateZ
    }
}
