namespace PriviZo.Network
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Runs coroutines on one hidden host object, each as a task that can be paused, resumed and
    /// stopped, and that reports when it has finished.
    /// </summary>
    public class TaskManager : MonoBehaviour
    {
        private static TaskManager _singleton;

        public static TaskState CreateTask(IEnumerator coroutine)
        {
            if (_singleton == null)
            {
                GameObject go = new GameObject("TaskManager");
                DontDestroyOnLoad(go);
                _singleton = go.AddComponent<TaskManager>();
            }
            return new TaskState(coroutine);
        }

        public class TaskState
        {
            private readonly IEnumerator _coroutine;
            private bool _running;
            private bool _paused;
            private bool _stopped;

            public delegate void FinishedHandler(bool manual);

            public event FinishedHandler Finished;

            public TaskState(IEnumerator c)
            {
                _coroutine = c;
            }

            public bool Running
            {
                get { return _running; }
            }

            public bool Paused
            {
                get { return _paused; }
            }

            public Coroutine Coroutine { get; private set; }

            public void Pause()
            {
                _paused = true;
            }

            public void Unpause()
            {
                _paused = false;
            }

            public void Start()
            {
                _running = true;
                Coroutine = _singleton.StartCoroutine(CallWrapper());
            }

            public void Stop()
            {
                _stopped = true;
                _running = false;
            }

            private IEnumerator CallWrapper()
            {
                yield return null;
                while (_running)
                {
                    if (_paused)
                    {
                        yield return null;
                    }
                    else if (_coroutine != null && _coroutine.MoveNext())
                    {
                        yield return _coroutine.Current;
                    }
                    else
                    {
                        _running = false;
                    }
                }
                FinishedHandler handler = Finished;
                if (handler != null)
                {
                    handler(_stopped);
                }
            }
        }
    }
}
