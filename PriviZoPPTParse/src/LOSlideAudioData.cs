namespace PriviZo.PPTParse
{
    /// <summary>
    /// A sound: its file, icon, title, play settings and trimming.
    /// </summary>
    public class LOSlideAudioData : LOSlideItemData, IGraphicInfo, IHyperlinker
    {
        public string ResPath;
        public string iconImagePath;
        public string title;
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
