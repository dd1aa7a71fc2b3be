// Stand-in for MEC, More Effective Coroutines (Timing): runs IEnumerator<float> coroutines on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public class Timing : MonoBehaviour
    {
        // A coroutine that yields this (or any time already passed) goes on in the next frame.
        public const float WaitForOneFrame = float.NegativeInfinity;

        static Timing _instance;
        static readonly List<IEnumerator<float>> Coroutines = new List<IEnumerator<float>>();
        static readonly Dictionary<IEnumerator<float>, float> ResumeTimes = new Dictionary<IEnumerator<float>, float>();

        // The value to yield to wait the given seconds of game time.
        public static float WaitForSeconds(float waitTime)
        {
            return Time.time + waitTime;
        }

        // Runs the coroutine up to its first yield at once, the rest in later frames.
        public static void RunCoroutine(IEnumerator<float> coroutine)
        {
            if (_instance == null)
            {
                var go = new GameObject("Timing Controller");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<Timing>();
            }
            if (Step(coroutine))
                Coroutines.Add(coroutine);
        }

        void Update()
        {
            foreach (IEnumerator<float> coroutine in Coroutines.ToArray())
            {
                if (ResumeTimes[coroutine] > Time.time)
                    continue;
                bool running;
                try
                {
                    running = Step(coroutine);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    running = false;
                }
                if (!running)
                {
                    Coroutines.Remove(coroutine);
                    ResumeTimes.Remove(coroutine);
                }
            }
        }

        // The coroutines go with the controller, when the engine's objects are all destroyed.
        void OnDestroy()
        {
            Coroutines.Clear();
            ResumeTimes.Clear();
        }

        static bool Step(IEnumerator<float> coroutine)
        {
            if (!coroutine.MoveNext())
                return false;
            ResumeTimes[coroutine] = coroutine.Current;
            return true;
        }
    }
}
