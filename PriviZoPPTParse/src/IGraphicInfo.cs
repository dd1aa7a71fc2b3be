namespace PriviZo.PPTParse
{
    /// <summary>
    /// An element drawn with a fill, picture effects, mirroring and inner padding.
    /// </summary>
    public interface IGraphicInfo
    {
        FillInfo FillInfo { get; }
        ImageEffectInfo ImageEffectInfo { get; }
        MirrorInfo MirrorInfo { get; }
        PaddingInfo PaddingInfo { get; }
    }
}
