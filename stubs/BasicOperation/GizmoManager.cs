// Stand-in for BasicOperation (the editor's operation library): the gizmo manager, named by the image cropping
// (PriviZoItemCut/).
namespace BasicOperation
{
    public class GizmoManager
    {
    }
}
