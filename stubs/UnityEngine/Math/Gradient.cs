// Stand-in for Unity's engine (UnityEngine.dll): Gradient, colour and alpha keys over 0..1
namespace UnityEngine
{
    public partial class Gradient
    {
        [SerializeField]
        GradientColorKey[] m_ColorKeys = new GradientColorKey[0];
        [SerializeField]
        GradientAlphaKey[] m_AlphaKeys = new GradientAlphaKey[0];

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            if (colorKeys.Length > 8 || alphaKeys.Length > 8)
                throw new System.ArgumentException("Max 8 color keys and 8 alpha keys are allowed in a gradient.");
            m_ColorKeys = colorKeys;
            m_AlphaKeys = alphaKeys;
        }
    }
}
