// Stand-in for Unity's engine (UnityEngine.dll): Keyframe, one key of an AnimationCurve
namespace UnityEngine
{
    public partial struct Keyframe
    {
        float m_Time;
        float m_Value;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
    }
}
