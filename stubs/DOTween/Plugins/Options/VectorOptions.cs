// Stand-in for DOTween (DG.Tweening): the options type that marks Vector2 and Vector3 tweens.
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }
}
