// Stand-in for UniRx (Reactive Extensions for Unity): the hidden object whose Update runs the main-thread work on the frame loop.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    internal class MainThreadDispatcher : MonoBehaviour
    {
        static readonly System.Reactive.Concurrency.IScheduler MainScheduler = new MainThreadScheduler();

        static MainThreadDispatcher _instance;
        static int _mainThreadId;
        static readonly object Gate = new object();
        // Work posted from other threads, with its delay in seconds of game time.
        static readonly List<KeyValuePair<float, Action>> Posted = new List<KeyValuePair<float, Action>>();
        // Work waiting for its game time on the main thread.
        static readonly List<KeyValuePair<float, Action>> Waiting = new List<KeyValuePair<float, Action>>();
        static readonly List<Action> UpdateActions = new List<Action>();

        // Taken on the main thread by the entry points, so the dispatcher exists before work comes from elsewhere.
        internal static System.Reactive.Concurrency.IScheduler Scheduler
        {
            get
            {
                Initialize();
                return MainScheduler;
            }
        }

        internal static void Initialize()
        {
            if (_instance == null)
            {
                _mainThreadId = Thread.CurrentThread.ManagedThreadId;
                var go = new GameObject("MainThreadDispatcher");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<MainThreadDispatcher>();
            }
        }

        internal static void Post(float delaySeconds, Action action)
        {
            if (Thread.CurrentThread.ManagedThreadId == _mainThreadId)
            {
                Waiting.Add(new KeyValuePair<float, Action>(Time.time + delaySeconds, action));
                return;
            }
            lock (Gate)
                Posted.Add(new KeyValuePair<float, Action>(delaySeconds, action));
        }

        // The observer gets 0, 1, 2... at each Update until the subscription is disposed.
        internal static IDisposable AddUpdate(System.IObserver<long> observer)
        {
            long count = 0;
            Action tick = () => observer.OnNext(count++);
            UpdateActions.Add(tick);
            return System.Reactive.Disposables.Disposable.Create(() => UpdateActions.Remove(tick));
        }

        void Update()
        {
            lock (Gate)
            {
                foreach (KeyValuePair<float, Action> posted in Posted)
                    Waiting.Add(new KeyValuePair<float, Action>(Time.time + posted.Key, posted.Value));
                Posted.Clear();
            }
            foreach (KeyValuePair<float, Action> work in Waiting.ToArray())
            {
                if (work.Key > Time.time)
                    continue;
                Waiting.Remove(work);
                Run(work.Value);
            }
            foreach (Action tick in UpdateActions.ToArray())
                Run(tick);
        }

        // The waiting work goes with the dispatcher, when the engine's objects are all destroyed.
        void OnDestroy()
        {
            lock (Gate)
                Posted.Clear();
            Waiting.Clear();
            UpdateActions.Clear();
        }

        // As in Unity, an exception is logged and the rest of the frame's work goes on.
        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
