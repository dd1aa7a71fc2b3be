// Stand-in for DOTween (DG.Tweening): a tween of one value.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
    }
}
