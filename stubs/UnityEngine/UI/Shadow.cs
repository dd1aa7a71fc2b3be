// Stand-in for Unity's engine (UnityEngine.dll): Shadow, a mesh effect that would add a drop shadow
namespace UnityEngine.UI
{
    public partial class Shadow : BaseMeshEffect
    {
        // The shadow's vertices would only be drawn, so none are added.
        public override void ModifyMesh(VertexHelper vh) { }
    }
}
