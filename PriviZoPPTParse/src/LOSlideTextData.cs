namespace PriviZo.PPTParse
{
    /// <summary>
    /// A text box.
    /// </summary>
    public class LOSlideTextData : LOSlideItemData, ITexter, IGraphicInfo, IHyperlinker, ISvger
    {
        public TextStandardInfo TextInfo { get; set; }
        public FillInfo FillInfo { get; set; } = new FillInfo();
        public LineInfo LineInfo { get; set; } = new LineInfo();
        public ImageEffectInfo ImageEffectInfo { get; set; } = new ImageEffectInfo();
        public MirrorInfo MirrorInfo { get; set; } = new MirrorInfo();
        public PaddingInfo PaddingInfo { get; set; } = new PaddingInfo();
        public HyperlinkInfo HyperlinkInfo { get; set; }
        public SvgInfo SvgInfo { get; set; } = new SvgInfo();
        // True when the text is a formula the editor leaves as a picture
        public bool mathSkip;
    }
}
