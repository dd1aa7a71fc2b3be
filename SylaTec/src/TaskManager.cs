using System.Collections;
using UnityEngine;

/// <summary>
/// 协程任务管理：TaskState在帧循环上运行一个协程，可暂停、继续、停止；结束时触发Finished（manual为true表示被Stop）
/// </summary>
public class TaskManager : MonoBehaviour
{
    public class TaskState
    {
        public delegate void FinishedHandler(bool manual);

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

        public Coroutine Coroutine { get; private set; }

        public TaskState(IEnumerator c)
        {
            coroutine = c;
        }

        public void Start()
        {
            running = true;
            Coroutine = Runner.StartCoroutine(CallWrapper());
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
                handler(stopped);
            }
        }
    }

    private static TaskManager runner;

    /// <summary>
    /// The hidden object whose coroutines run every task.
    /// </summary>
    private static TaskManager Runner
    {
        get
        {
            if (runner == null)
            {
                GameObject go = new GameObject("TaskManager");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TaskManager>();
            }
            return runner;
        }
    }

    /// <summary>
    /// Makes a task for the coroutine; it runs from its Start on.
    /// </summary>
    public static TaskState CreateTask(IEnumerator coroutine)
    {
        return new TaskState(coroutine);
    }
}
