// Stand-in for UniRx (Reactive Extensions for Unity): the hidden object whose Update runs the main-thread work on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    internal class MainThreadDispatcher : MonoBehaviour
    {
        static readonly System.Reactive.Concurrency.IScheduler MainScheduler = new MainThreadScheduler();

        static MainThreadDispatcher _instance;
        static readonly object Gate = new object();
        // Work posted from any thread, with its delay in seconds of game time.
        static readonly List<KeyValuePair<float, Action>> Posted = new List<KeyValuePair<float, Action>>();
        static readonly List<KeyValuePair<float, Action>> Waiting = new List<KeyValuePair<float, Action>>();
        static readonly List<System.IObserver<long>> UpdateObservers = new List<System.IObserver<long>>();
        static long _frame;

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
                var go = new GameObject("MainThreadDispatcher");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<MainThreadDispatcher>();
            }
        }

        internal static void Post(float delaySeconds, Action action)
        {
            lock (Gate)
                Posted.Add(new KeyValuePair<float, Action>(delaySeconds, action));
        }

        internal static IDisposable AddUpdate(System.IObserver<long> observer)
        {
            UpdateObservers.Add(observer);
            return System.Reactive.Disposables.Disposable.Create(() => UpdateObservers.Remove(observer));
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
            long frame = _frame++;
            foreach (System.IObserver<long> observer in UpdateObservers.ToArray())
                Run(() => observer.OnNext(frame));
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
