// Stand-in for DOTween (DG.Tweening): the callback delegates.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);
}
