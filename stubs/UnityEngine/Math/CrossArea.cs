// Stand-in for Unity's engine (UnityEngine.dll): members of other areas' types that the math types need
namespace UnityEngine
{
    public partial class Camera
    {
        public Matrix4x4 projectionMatrix { get; set; }
        public Matrix4x4 worldToCameraMatrix { get; set; }
    }
}
