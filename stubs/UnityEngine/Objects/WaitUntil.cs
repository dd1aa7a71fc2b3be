// Stand-in for Unity's engine (UnityEngine.dll): waits until the predicate is true.
using System;

namespace UnityEngine
{
    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }

        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
}
