// Stand-in for DOTween (DG.Tweening): the setter that DOTween.To writes each tweened value with.
namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}
