// Stand-in for BasicOperation (the editor's operation library): the axis a shortcut rotation turns about: the view axis, its opposite, or back to the origin pose.
namespace BasicOperation
{
    public enum GIZMOROTDIR
    {
        RIGHT_ONE, OPPOSITE_RIGHT, OPPOSITE_ORIGIN
    }
}
