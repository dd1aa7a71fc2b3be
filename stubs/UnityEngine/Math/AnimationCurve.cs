// Stand-in for Unity's engine (UnityEngine.dll): AnimationCurve, a list of keyframes
namespace UnityEngine
{
    public partial class AnimationCurve
    {
        [SerializeField]
        Keyframe[] m_Curve;

        public AnimationCurve()
        {
            m_Curve = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Curve = keys;
        }

        public int length { get { return m_Curve.Length; } }
    }
}
