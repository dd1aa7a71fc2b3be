// Stand-in for Unity's engine (UnityEngine.dll): a skinned mesh renderer: its mesh gives its bounds; nothing is skinned.
namespace UnityEngine
{
    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        internal override Mesh BoundsMesh { get { return sharedMesh; } }
    }
}
