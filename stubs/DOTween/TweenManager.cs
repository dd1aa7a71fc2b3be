// Stand-in for DOTween (DG.Tweening): the hidden object whose Update advances every running tween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal class TweenManager : MonoBehaviour
    {
        static TweenManager _instance;
        static readonly List<Tween> Tweens = new List<Tween>();

        float _lastRealtime;

        internal static void Add(Tween tween)
        {
            if (_instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TweenManager>();
                _instance._lastRealtime = Time.realtimeSinceStartup;
            }
            Tweens.Add(tween);
        }

        internal static List<Tween> ForTarget(object target)
        {
            return Tweens.FindAll(t => t.active && t.parent == null && ReferenceEquals(t.target, target));
        }

        void Update()
        {
            // Unscaled time is the real time between frames, as the clock runs whatever Time.timeScale is.
            float unscaledDeltaTime = Time.realtimeSinceStartup - _lastRealtime;
            _lastRealtime = Time.realtimeSinceStartup;
            foreach (Tween tween in Tweens.ToArray())
            {
                if (!tween.active || tween.parent != null)
                    continue;
                try
                {
                    tween.Advance(tween.isIndependentUpdate ? unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a tween whose target or callback fails is dropped, the others go on.
                    Debug.LogWarning("DOTween: a tween was killed after an error: " + e.Message);
                    tween.active = false;
                }
            }
            Tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        // The tweens go with the manager, when the engine's objects are all destroyed.
        void OnDestroy()
        {
            Tweens.Clear();
        }
    }
}
