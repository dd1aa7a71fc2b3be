/*
 * Queue of editor tasks that any thread can add to under a lock. UpdateWork runs one task per call
 * on whichever thread calls it. Optional wake and sleep delegates are invoked when work arrives or
 * when the queue is found empty.
 */
using System.Collections.Generic;

namespace GarreLor
{
    public class MainThreadTaskManager
    {
        private static MainThreadTaskManager m_Instance;

        public static MainThreadTaskManager Instance
        {
            get
            {
                // Created lazily on first access, without locking.
                if (m_Instance == null)
                {
                    m_Instance = new MainThreadTaskManager();
                }
                return m_Instance;
            }
        }

        public delegate void ControllMainUpdate();

        private ControllMainUpdate WakeUpUpdate;

        private ControllMainUpdate SleepUpdate;


        private Queue<IEditorTask> m_TaskQueue;
        private object m_TaskQueueLock;

        public MainThreadTaskManager()
        {
            m_TaskQueue = new Queue<IEditorTask>();
            m_TaskQueueLock = new object();

        }


        public void AddTask(EditorTask.DoEditorTask task)
        {
            lock (m_TaskQueueLock)
            {
                m_TaskQueue.Enqueue(new EditorTask(task));
            }
            // Called outside the lock and after the task is queued, so the woken loop will find
            // the task.
            if (WakeUpUpdate != null) { WakeUpUpdate(); }
        }

        private IEditorTask PushTask()
        {
            IEditorTask task = null;
            lock (m_TaskQueueLock)
            {
                if (m_TaskQueue.Count != 0)
                {
                    task = m_TaskQueue.Dequeue();
                }
            }
            return task;
        }


        private void DoTask()
        {
            var task = PushTask();
            if (task == null)
            {
                // An empty queue triggers SleepUpdate if one is set.
                if (SleepUpdate != null)
                {
                    SleepUpdate();
                }
            }
            else
            {
                task.DoTask();
            }
        }

        public void UpdateWork()
        {
            // Always runs a task from the shared Instance's queue, even when called on a
            // separately constructed manager.
            Instance.DoTask();
        }
    }
}
