using System.Collections;
using System.Collections.Generic;

namespace ND3DPPTCommon
{
    /// <summary>
    /// 命名的协程队列：Add的协程按顺序一个接一个在帧循环上运行
    /// </summary>
    public class TaskQueue
    {
        private static readonly Dictionary<string, TaskQueue> queues = new Dictionary<string, TaskQueue>();

        private readonly Queue<IEnumerator> waiting = new Queue<IEnumerator>();
        private Task current;

        public static TaskQueue GetTaskQueue(string id)
        {
            TaskQueue queue;
            if (!queues.TryGetValue(id, out queue))
            {
                queue = new TaskQueue();
                queues[id] = queue;
            }
            return queue;
        }

        public void Add(IEnumerator c)
        {
            waiting.Enqueue(c);
            if (current == null)
            {
                StartNext();
            }
        }

        /// <summary>
        /// Stops the running coroutine and drops the waiting ones.
        /// </summary>
        public void Clear()
        {
            waiting.Clear();
            if (current != null)
            {
                current.Finished -= Current_Finished;
                current.Stop();
                current = null;
            }
        }

        private void StartNext()
        {
            if (waiting.Count > 0)
            {
                current = Task.CreateTask(waiting.Dequeue(), false);
                current.Finished += Current_Finished;
                current.Start();
            }
        }

        private void Current_Finished(Task task, bool manual)
        {
            current = null;
            StartNext();
        }
    }
}
