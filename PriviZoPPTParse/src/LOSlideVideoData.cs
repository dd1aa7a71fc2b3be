namespace PriviZo.PPTParse
{
    /// <summary>
    /// A video: its file, play settings and trimming.
    /// </summary>
    public class LOSlideVideoData : LOSlideItemData, IGraphicInfo, IHyperlinker
    {
        public string ResPath;
        public MediaSetting setting = new MediaSetting();
        public ClipInfo ClipInfo = new ClipInfo();
        public FillInfo FillInfo { get; set; } = new FillInfo();
        public LineInfo LineInfo { get; set; } = new LineInfo();
        public ImageEffectInfo ImageEffectInfo { get; set; } = new ImageEffectInfo();
        public MirrorInfo MirrorInfo { get; set; } = new MirrorInfo();
        public PaddingInfo PaddingInfo { get; set; } = new PaddingInfo();
        public HyperlinkInfo HyperlinkInfo { get; set; }
    }
}
