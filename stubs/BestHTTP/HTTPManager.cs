// Stand-in for BestHTTP (BestHTTP.dll): hands the work of the request threads to the engine's frame loop,
// so that callbacks and progress reports run on the main thread, as BestHTTP raises them.
using System;
using System.Collections.Generic;

namespace BestHTTP
{
    internal static partial class HTTPManager
    {
        private static readonly Queue<Action> mainThreadQueue = new Queue<Action>();

        // Called on the main thread when a request is sent.
        internal static void Setup()
        {
            CreateUpdateDelegator();
        }

        // The hidden object that drains the queue, made again when it has been destroyed. In
        // HTTPUpdateDelegator.cs, which needs the engine stand-in's GameObject and MonoBehaviour.
        static partial void CreateUpdateDelegator();

        // Called on a request thread: the action runs on the main thread in a coming frame.
        internal static void EnqueueOnMainThread(Action action)
        {
            lock (mainThreadQueue)
                mainThreadQueue.Enqueue(action);
        }

        // Called once a frame on the main thread.
        internal static void OnUpdate()
        {
            while (true)
            {
                Action action;
                lock (mainThreadQueue)
                {
                    if (mainThreadQueue.Count == 0)
                        return;
                    action = mainThreadQueue.Dequeue();
                }
                action();
            }
        }
    }
}
