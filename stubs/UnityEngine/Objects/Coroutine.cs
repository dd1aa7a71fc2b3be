// Stand-in for Unity's engine (UnityEngine.dll): a running coroutine, stepped by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, Fixed, EndOfFrame }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Phase m_Phase;
        private int m_ResumeFrame;
        private double m_ResumeTime;
        private object m_WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal bool Ready(Phase phase)
        {
            if (m_Done || phase != m_Phase || Time.frameCount < m_ResumeFrame || Time.s_Time < m_ResumeTime)
                return false;
            Coroutine c = m_WaitFor as Coroutine;
            AsyncOperation op = m_WaitFor as AsyncOperation;
            return (c == null || c.m_Done) && (op == null || op.isDone);
        }

        // Runs to the next yield; a yielded IEnumerator (or CustomYieldInstruction) runs nested.
        internal void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_Done = true;
                    return;
                }
                if (m_Done)
                    return;
                if (!moved)
                {
                    m_Stack.Pop();
                    m_Done = m_Stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                m_Phase = Phase.Update;
                m_ResumeFrame = Time.frameCount + 1;
                m_ResumeTime = 0;
                m_WaitFor = null;
                if (y is IEnumerator)
                {
                    m_Stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is WaitForSeconds)
                    m_ResumeTime = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
                else if (y is WaitForEndOfFrame)
                {
                    m_Phase = Phase.EndOfFrame;
                    m_ResumeFrame = Time.frameCount;
                }
                else if (y is WaitForFixedUpdate)
                    m_Phase = Phase.Fixed;
                else if (y is Coroutine)
                {
                    if (((Coroutine)y).m_Done)
                        continue;
                    m_WaitFor = y;
                    m_ResumeFrame = 0;
                }
                else if (y is AsyncOperation)
                    m_WaitFor = y;
                return;
            }
        }
    }
}
