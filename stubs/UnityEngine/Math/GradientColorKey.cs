// Stand-in for Unity's engine (UnityEngine.dll): GradientColorKey, a colour at a time of a Gradient
namespace UnityEngine
{
    public partial struct GradientColorKey
    {
        public Color color;
        public float time;
    }
}
