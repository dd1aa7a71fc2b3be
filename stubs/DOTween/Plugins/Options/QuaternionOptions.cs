// Stand-in for DOTween (DG.Tweening): the options type that marks rotation tweens.
namespace DG.Tweening.Plugins.Options
{
    public struct QuaternionOptions
    {
    }
}
