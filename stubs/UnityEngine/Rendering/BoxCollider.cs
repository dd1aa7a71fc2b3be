// Stand-in for Unity's engine (UnityEngine.dll): a box collider: its box in local space, carried to world space by its transform.
namespace UnityEngine
{
    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        public override Bounds bounds { get { return Renderer.WorldBounds(transform, center, size); } }
    }
}
