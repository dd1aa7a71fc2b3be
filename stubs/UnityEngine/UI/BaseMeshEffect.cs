// Stand-in for Unity's engine (UnityEngine.dll): BaseMeshEffect, an effect that edits a graphic's vertices
namespace UnityEngine.UI
{
    public abstract partial class BaseMeshEffect : UnityEngine.EventSystems.UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
