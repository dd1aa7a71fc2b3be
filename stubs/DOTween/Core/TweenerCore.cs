// Stand-in for DOTween (DG.Tweening): a tween that moves a value of type T1 from its start to an end of type T2.
using System;

namespace DG.Tweening.Core
{
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal T2 startValue;
        internal T2 endValue;

        readonly DOGetter<T2> _getter;
        readonly DOSetter<T1> _setter;
        readonly Func<T2, T2, float, T1> _evaluate;

        // evaluate(start, end, t) gives the value at progress t; t runs past 1 on incremental loops.
        internal TweenerCore(DOGetter<T2> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T2, T2, float, T1> evaluate)
        {
            _getter = getter;
            _setter = setter;
            _evaluate = evaluate;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override void Startup()
        {
            startValue = _getter();
        }

        internal override void Apply(float easedProgress, int loopOffset)
        {
            _setter(_evaluate(startValue, endValue, easedProgress + loopOffset));
        }
    }
}
