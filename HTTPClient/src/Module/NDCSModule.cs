using System;
using System.Collections.Generic;
using UnityEngine;

namespace HTTPClient.Module
{
    /// <summary>
    /// Runs work handed over from other threads on the main loop, in the order it was handed over.
    /// </summary>
    public class NDCSModule : MonoBehaviour
    {
        private static NDCSModule m_Instance;
        private readonly Queue<Action> m_Actions = new Queue<Action>();

        public static NDCSModule Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    GameObject go = new GameObject("NDCSModule");
                    DontDestroyOnLoad(go);
                    m_Instance = go.AddComponent<NDCSModule>();
                }
                return m_Instance;
            }
        }

        public void en(Action action)
        {
            lock (m_Actions)
            {
                m_Actions.Enqueue(action);
            }
        }

        private void Update()
        {
            while (true)
            {
                Action action;
                lock (m_Actions)
                {
                    if (m_Actions.Count == 0)
                    {
                        return;
                    }
                    action = m_Actions.Dequeue();
                }
                action();
            }
        }
    }
}
