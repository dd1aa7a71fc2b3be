using System.Collections;

namespace ND3DPPTCommon
{
    /// <summary>
    /// 协程任务：TaskManager的任务，结束时把自己交给Finished
    /// </summary>
    public class Task
    {
        public delegate void FinishedHandler(Task task, bool manual);

        public event FinishedHandler Finished;

        private readonly TaskManager.TaskState task;

        public bool Running
        {
            get { return task.Running; }
        }

        public bool Paused
        {
            get { return task.Paused; }
        }

        public Task(IEnumerator c, bool autoStart = true)
        {
            task = TaskManager.CreateTask(c);
            task.Finished += TaskFinished;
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
            task.Start();
        }

        public void Stop()
        {
            task.Stop();
        }

        public void Pause()
        {
            task.Pause();
        }

        public void Unpause()
        {
            task.Unpause();
        }

        private void TaskFinished(bool manual)
        {
            FinishedHandler handler = Finished;
            if (handler != null)
            {
                handler(this, manual);
            }
        }
    }
}
