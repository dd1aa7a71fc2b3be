// Stand-in for Unity's engine (UnityEngine.dll): a line renderer (see Renderer; draws nothing).
namespace UnityEngine
{
    public partial class LineRenderer : Renderer
    {
    }
}
