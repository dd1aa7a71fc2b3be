// Stand-in for Unity's engine (UnityEngine.dll): an operation that finishes in a later frame; coroutines can wait for it.
using System;

namespace UnityEngine
{
    public partial class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;

        public bool isDone { get; private set; }

        public float progress { get; private set; }

        public bool allowSceneActivation { get; set; } = true;

        // Raised when the operation finishes; a handler added afterwards is called at once.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                    value(this);
                else
                    m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        // Finishes the operation (the engine's areas call this when their work is done).
        internal void SetDone()
        {
            if (isDone)
                return;
            isDone = true;
            progress = 1f;
            if (m_Completed != null)
                m_Completed(this);
        }

        internal void SetProgress(float value) { progress = value; }
    }
}
