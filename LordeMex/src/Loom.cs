using System;
using System.Collections.Generic;
using UnityEngine;

namespace LordeMex
{
    /// <summary>
    /// 主线程调度：其他线程排入的动作在帧循环的Update里执行，每帧最多ConcurrentActionCount个
    /// </summary>
    public class Loom : MonoBehaviour
    {
        public static int ConcurrentActionCount = int.MaxValue;

        private static Loom current;
        private static readonly List<Action> actions = new List<Action>();

        /// <summary>
        /// The dispatcher, made on first use; read it on the main thread before other threads queue work.
        /// </summary>
        public static Loom Current
        {
            get
            {
                if (current == null)
                {
                    GameObject go = new GameObject("Loom");
                    DontDestroyOnLoad(go);
                    current = go.AddComponent<Loom>();
                }
                return current;
            }
        }

        public static void QueueOnMainThread(Action action)
        {
            lock (actions)
            {
                actions.Add(action);
            }
        }

        /// <summary>
        /// Takes back an action that has not run yet.
        /// </summary>
        public static void DequeueOnMainThread(Action action)
        {
            lock (actions)
            {
                actions.Remove(action);
            }
        }

        void Update()
        {
            List<Action> toRun;
            lock (actions)
            {
                toRun = actions.GetRange(0, Math.Min(actions.Count, Math.Max(ConcurrentActionCount, 1)));
                actions.RemoveRange(0, toRun.Count);
            }
            foreach (Action action in toRun)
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
}
