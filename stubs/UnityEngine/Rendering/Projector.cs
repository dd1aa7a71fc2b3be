// Stand-in for Unity's engine (UnityEngine.dll): a projector's settings, kept as set (nothing is projected).
namespace UnityEngine
{
    public partial class Projector : Behaviour
    {
        public Material material { get; set; }

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 10f;

        public float nearClipPlane { get; set; } = 0.1f;

        public float farClipPlane { get; set; } = 100f;
    }
}
