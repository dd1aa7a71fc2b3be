// Stand-in for Unity's engine (UnityEngine.dll): a UI mesh vertex.
namespace UnityEngine
{
    public partial struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector4 uv0;
    }
}
