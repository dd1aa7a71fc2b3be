// Stand-in for DOTween (DG.Tweening): how a rotation tween reaches its end angles.
namespace DG.Tweening
{
    public enum RotateMode
    {
        // Each axis takes the shorter way round.
        Fast,
        // The end angles are taken as given, so a tween may turn past 360 degrees.
        FastBeyond360
    }
}
