using System;
using System.Collections;
using UnityEngine;

namespace drabeNia.Common
{
    /// <summary>
    /// Runs coroutines, repeated checks and delayed calls for classes that are not MonoBehaviours,
    /// on one hidden object that lives across scenes.
    /// </summary>
    public class CoroutineHelper : MonoBehaviour
    {
        private static CoroutineHelper _instance;

        public static CoroutineHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("CoroutineHelper");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<CoroutineHelper>();
                }
                return _instance;
            }
        }

        public static Coroutine Start(IEnumerator routine)
        {
            return Instance.StartCoroutine(routine);
        }

        /// <summary>
        /// Calls func every frequence seconds (every frame for 0) until it returns true.
        /// </summary>
        public void Repeate(Func<bool> func, float frequence)
        {
            StartCoroutine(RepeateRoutine(func, frequence));
        }

        public void Invoke(Action action, float delay)
        {
            StartCoroutine(InvokeRoutine(action, delay));
        }

        private IEnumerator RepeateRoutine(Func<bool> func, float frequence)
        {
            while (!func())
            {
                if (frequence > 0)
                    yield return new WaitForSeconds(frequence);
                else
                    yield return null;
            }
        }

        private IEnumerator InvokeRoutine(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action?.Invoke();
        }
    }
}
