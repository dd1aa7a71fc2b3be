// Stand-in for Unity's engine (UnityEngine.dll): a particle renderer (see Renderer).
namespace UnityEngine
{
    public partial class ParticleSystemRenderer : Renderer
    {
    }
}
