// Stand-in for Unity's engine (UnityEngine.dll): waits the given seconds of unscaled time.
namespace UnityEngine
{
    public partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_Seconds;
        private float m_Until = -1f;

        public WaitForSecondsRealtime(float time) { m_Seconds = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0f)
                    m_Until = Time.realtimeSinceStartup + m_Seconds;
                return Time.realtimeSinceStartup < m_Until;
            }
        }
    }
}
