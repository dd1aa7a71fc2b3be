// Stand-in for BasicOperation (the editor's operation library): the gizmo manager, named by 040's image cropping.
namespace BasicOperation
{
    public class GizmoManager
    {
    }
}
