// Stand-in for DOTween (DG.Tweening): control of a running tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // complete: the tween first jumps to its end and raises OnComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete)
                t.Complete();
            t.Kill();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.isPlaying = false;
            return t;
        }

        public static void TogglePause(this Tween t)
        {
            t.isPlaying = !t.isPlaying && t.active && !t.isComplete;
        }

        // Back to the start values, paused.
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t.active)
                t.Rewind(includeDelay);
        }

        public static void Complete(this Tween t)
        {
            if (t.active && !t.isComplete)
                t.Goto(0f, true);
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.active && t.isPlaying;
        }
    }
}
