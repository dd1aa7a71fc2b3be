// Stand-in for DOTween (DG.Tweening): the options type that marks float tweens.
namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }
}
