// Stand-in for Unity's engine (UnityEngine.dll): a light's settings, kept as set (nothing is lit).
namespace UnityEngine
{
    public partial class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
    }
}
