// Stand-in for Unity's engine (UnityEngine.dll): Gradient, colour and alpha keys over 0..1
namespace UnityEngine
{
    public partial class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; }
        public GradientAlphaKey[] alphaKeys { get; set; }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            if (colorKeys.Length > 8 || alphaKeys.Length > 8)
                throw new System.ArgumentException("Max 8 color keys and 8 alpha keys are allowed in a gradient.");
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }
}
