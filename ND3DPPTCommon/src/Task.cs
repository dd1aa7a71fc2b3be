using System.Collections;
using UnityEngine;

namespace ND3DPPTCommon
{
    /// <summary>
    /// 协程任务：在帧循环上运行一个协程，可暂停、继续、停止；结束时触发Finished（manual为true表示被Stop）
    /// </summary>
    public class Task
    {
        public delegate void FinishedHandler(Task task, bool manual);

        public event FinishedHandler Finished;

        private readonly IEnumerator coroutine;
        private bool running;
        private bool paused;
        private bool stopped;

        public bool Running
        {
            get { return running; }
        }

        public bool Paused
        {
            get { return paused; }
        }

        public Task(IEnumerator c, bool autoStart = true)
        {
            coroutine = c;
            if (autoStart)
            {
                Start();
            }
        }

        public static Task CreateTask(IEnumerator c, bool autoStart = true)
        {
            return new Task(c, autoStart);
        }

        public void Start()
        {
            running = true;
            TaskRunner.Instance.StartCoroutine(CallWrapper());
        }

        public void Stop()
        {
            stopped = true;
            running = false;
        }

        public void Pause()
        {
            paused = true;
        }

        public void Unpause()
        {
            paused = false;
        }

        private IEnumerator CallWrapper()
        {
            while (running)
            {
                if (paused)
                {
                    yield return null;
                }
                else if (coroutine != null && coroutine.MoveNext())
                {
                    yield return coroutine.Current;
                }
                else
                {
                    running = false;
                }
            }
            FinishedHandler handler = Finished;
            if (handler != null)
            {
                handler(this, stopped);
            }
        }

        /// <summary>
        /// The hidden object whose coroutines run every task.
        /// </summary>
        private class TaskRunner : MonoBehaviour
        {
            private static TaskRunner instance;

            public static TaskRunner Instance
            {
                get
                {
                    if (instance == null)
                    {
                        GameObject go = new GameObject("TaskRunner");
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<TaskRunner>();
                    }
                    return instance;
                }
            }
        }
    }
}
