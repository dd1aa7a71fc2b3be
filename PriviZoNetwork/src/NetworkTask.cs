/*
 * Wraps a TaskManager.TaskState built from a coroutine enumerator and passes control calls and
 * state queries straight through to it. The wrapper subscribes to the inner Finished event before
 * any Start. It then re-raises that event as its own Finished, with itself as sender and the same
 * manual flag.
 */
namespace PriviZo.Network
{
    using System.Collections;
    using UnityEngine;

    public class NetworkTask
    {
        private TaskManager.TaskState task;

        /// <summary>
        /// The handler is attached before the optional Start, so no completion raised after
        /// starting is missed. With autoStart false, the task waits for an explicit Start.
        /// </summary>
        public NetworkTask(IEnumerator c, bool autoStart = true)
        {
            this.task = TaskManager.CreateTask(c);
            this.task.Finished += new TaskManager.TaskState.FinishedHandler(this.TaskFinished);
            if (autoStart)
            {
                this.Start();
            }
        }

        public static NetworkTask CreateTask(IEnumerator c, bool autoStart = true)
        {
            return new NetworkTask(c, autoStart);
        }

        private void TaskFinished(bool manual)
        {
            // Copying the event to a local first means a handler removed on another thread cannot
            // cause a null call between the check and the invoke.
            FinishedHandler handler = this.Finished;
            if (handler != null)
            {
                handler(this, manual);
            }
        }

        public void Pause()
        {
            this.task.Pause();
        }

        public void Start()
        {
            this.task.Start();
        }

        public void Stop()
        {
            this.task.Stop();
        }

        public void Unpause()
        {
            this.task.Unpause();
        }

        public Coroutine Coroutine
        {
            get
            {
                return this.task.Coroutine;
            }
        }

        public bool Paused
        {
            get
            {
                return this.task.Paused;
            }
        }

        public bool Running
        {
            get
            {
                return this.task.Running;
            }
        }

        public event FinishedHandler Finished;

        public delegate void FinishedHandler(NetworkTask task, bool manual);
    }
}
