// Stand-in for DOTween (DG.Tweening): the ease types the scripts use.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutQuad,
        InOutCubic,
        InOutQuart,
        OutBounce
    }
}
