// Stand-in for Unity's engine (UnityEngine.dll): Keyframe, one key of an AnimationCurve
namespace UnityEngine
{
    public partial struct Keyframe
    {
        [SerializeField]
        float m_Time;
        [SerializeField]
        float m_Value;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
        }
    }
}
