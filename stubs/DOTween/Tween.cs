// Stand-in for DOTween (DG.Tweening): a tween's settings, state and playback on the frame loop.
namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal TweenCallback onKill;
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal Sequence parent;

        bool _started;
        float _delayElapsed;
        float _position;

        // Reads the start values from the target when the tween first runs, after its delay.
        internal abstract void Startup();

        // Sets the target to the eased progress; loopOffset counts the loops LoopType.Incremental adds.
        internal abstract void Apply(float easedProgress, int loopOffset);

        internal float FullDuration
        {
            get { return delay + duration * (loops < 1 ? 1 : loops); }
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying || isComplete)
                return;
            if (_delayElapsed < delay)
            {
                _delayElapsed += deltaTime;
                if (_delayElapsed < delay)
                    return;
                deltaTime = _delayElapsed - delay;
            }
            Goto(_position + deltaTime, false);
        }

        // Moves to a time after the delay; toEnd completes the tween (an endless one at the end of its first loop).
        internal void Goto(float position, bool toEnd)
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }
            bool complete = toEnd || (loops >= 0 && position >= duration * loops);
            int loop;
            float progress;
            if (complete)
            {
                loop = (loops < 1 ? 1 : loops) - 1;
                position = duration * (loop + 1);
                progress = 1f;
            }
            else
            {
                loop = duration > 0f ? (int)(position / duration) : 0;
                progress = duration > 0f ? position / duration - loop : 1f;
            }
            _position = position;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                progress = 1f - progress;
            Apply(EaseManager.Evaluate(easeType, progress), loopType == LoopType.Incremental ? loop : 0);
            if (onUpdate != null)
                onUpdate();
            if (complete && !isComplete)
            {
                isComplete = true;
                isPlaying = false;
                if (onComplete != null)
                    onComplete();
                if (parent == null)
                    Kill();
            }
        }

        internal void Rewind(bool includeDelay)
        {
            if (_started)
                Apply(EaseManager.Evaluate(easeType, 0f), 0);
            _position = 0f;
            if (includeDelay)
                _delayElapsed = 0f;
            isComplete = false;
            isPlaying = false;
        }

        internal void Kill()
        {
            if (!active)
                return;
            active = false;
            isPlaying = false;
            if (onKill != null)
                onKill();
        }
    }
}
