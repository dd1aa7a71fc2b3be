// Stand-in for Unity's engine (UnityEngine.dll): RaycastHit, what a physics ray hit
namespace UnityEngine
{
    public partial struct RaycastHit
    {
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
