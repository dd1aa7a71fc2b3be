// Stand-in for Unity's engine (UnityEngine.dll): GradientAlphaKey, an alpha at a time of a Gradient
namespace UnityEngine
{
    public partial struct GradientAlphaKey
    {
        public float alpha;
        public float time;
    }
}
