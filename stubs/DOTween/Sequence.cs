// Stand-in for DOTween (DG.Tweening): tweens played one after another as one tween.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        readonly List<Tween> _tweens = new List<Tween>();
        readonly List<float> _starts = new List<float>();

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void AddLast(Tween tween)
        {
            tween.parent = this;
            _tweens.Add(tween);
            _starts.Add(duration);
            duration += tween.FullDuration;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float easedProgress, int loopOffset)
        {
            float time = easedProgress * duration;
            for (int i = 0; i < _tweens.Count; i++)
            {
                Tween tween = _tweens[i];
                float local = time - _starts[i] - tween.delay;
                if (local >= 0f && tween.active && !tween.isComplete)
                    tween.Goto(local, false);
            }
        }
    }
}
