using System;
using System.Threading;

namespace NDThreading
{
    /// <summary>
    /// A named worker thread running Main. Abort only asks it to stop: Main sees the request at its
    /// next CheckExit.
    /// </summary>
    public abstract class BaseThread
    {
        private readonly string threadID;
        private Thread thread;
        private volatile bool exitRequested;

        protected BaseThread(string threadID)
        {
            this.threadID = threadID;
        }

        public void Run()
        {
            exitRequested = false;
            thread = new Thread(Execute) { Name = threadID, IsBackground = true };
            thread.Start();
        }

        public bool IsRunning()
        {
            return thread != null && thread.IsAlive;
        }

        public void Abort()
        {
            exitRequested = true;
        }

        protected abstract void Main();

        protected virtual bool CheckExit()
        {
            return exitRequested;
        }

        // An exception that leaves Main is logged on the main thread instead of ending the process.
        private void Execute()
        {
            try
            {
                Main();
            }
            catch (Exception e)
            {
                Loom.SendToUnity(() => UnityEngine.Debug.LogException(e), false);
            }
        }
    }
}
