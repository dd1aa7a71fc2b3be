// Stand-in for Unity's engine (UnityEngine.dll): waits while the predicate is true.
using System;

namespace UnityEngine
{
    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }

        public override bool keepWaiting { get { return m_Predicate(); } }
    }
}
