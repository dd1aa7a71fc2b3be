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

        internal static void Add(Tween tween)
        {
            if (_instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TweenManager>();
            }
            Tweens.Add(tween);
        }

        internal static List<Tween> ForTarget(object target)
        {
            return Tweens.FindAll(t => t.active && t.parent == null && ReferenceEquals(t.target, target));
        }

        void Update()
        {
            foreach (Tween tween in Tweens.ToArray())
            {
                if (!tween.active || tween.parent != null)
                    continue;
                try
                {
                    tween.Advance(tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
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
    }
}
