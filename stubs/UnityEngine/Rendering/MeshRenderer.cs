// Stand-in for Unity's engine (UnityEngine.dll): a mesh renderer (see Renderer).
namespace UnityEngine
{
    public partial class MeshRenderer : Renderer
    {
    }
}
