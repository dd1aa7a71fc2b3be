// Stand-in for Unity's engine (UnityEngine.dll): a mesh collider; rays hit its mesh's box in world space.
namespace UnityEngine
{
    public partial class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        public override Bounds bounds
        {
            get { return sharedMesh != null ? Renderer.WorldBounds(transform, sharedMesh.bounds.center, sharedMesh.bounds.size) : base.bounds; }
        }
    }
}
