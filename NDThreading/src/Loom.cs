using System;
using System.Threading;
using UnityEngine;

namespace NDThreading
{
    /// <summary>
    /// Hands work from worker threads to Unity's main thread through the one main-thread dispatcher,
    /// LordeMex.Loom, which the application creates at start.
    /// </summary>
    public static class Loom
    {
        /// <summary>
        /// With wait set, the calling thread blocks until the action has run on the main thread.
        /// </summary>
        public static void SendToUnity(Action action, bool wait)
        {
            if (!wait)
            {
                LordeMex.Loom.QueueOnMainThread(action);
                return;
            }
            using (var done = new ManualResetEvent(false))
            {
                LordeMex.Loom.QueueOnMainThread(() =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.WaitOne();
            }
        }

        public static void SendToUnity(ThreadDispatchDelegateArg action, object arg, bool wait)
        {
            SendToUnity(() => action(arg), wait);
        }

        /// <summary>
        /// Ends the calling worker thread once the player has stopped, so no work outlives it.
        /// </summary>
        public static void SleepOrAbortIfUnityInactive()
        {
            if (!Application.isPlaying)
            {
                Thread.CurrentThread.Abort();
            }
        }
    }
}
