// Stand-in for DOTween (DG.Tweening): creates the tweens and starts them on the frame loop.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Play<float, float, FloatOptions>(null, getter, setter, endValue, duration, Lerp);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Play<Vector3, Vector3, VectorOptions>(null, getter, setter, endValue, duration, Lerp);
        }

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            TweenManager.Add(sequence);
            return sequence;
        }

        internal static TweenerCore<T1, T2, TOptions> Play<T1, T2, TOptions>(object target, DOGetter<T2> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T2, T2, float, T1> evaluate) where TOptions : struct
        {
            var tween = new TweenerCore<T1, T2, TOptions>(getter, setter, endValue, duration, evaluate);
            tween.target = target;
            TweenManager.Add(tween);
            return tween;
        }

        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        }
    }
}
