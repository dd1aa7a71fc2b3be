// Stand-in for DOTween (DG.Tweening): tweens of no target: a plain value and a delayed call.
namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return DOTween.To(() => from, x => onVirtualUpdate(x), to, duration);
        }

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.To(() => 0f, x => { }, 1f, delay).SetUpdate(ignoreTimeScale).OnComplete(callback);
        }
    }
}
