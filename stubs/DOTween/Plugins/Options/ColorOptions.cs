// Stand-in for DOTween (DG.Tweening): the options type that marks Color tweens.
namespace DG.Tweening.Plugins.Options
{
    public struct ColorOptions
    {
    }
}
