namespace PriviZo.PPTParse
{
    /// <summary>
    /// A shape: its outline (SVG path, or a binary drawing), its text and where the text sits in it.
    /// </summary>
    public class LOSlideShapeData : SlideItemData, ITexter, IGraphicInfo, IHyperlinker, ISvger, IBinaryInfo
    {
        public TextStandardInfo TextInfo { get; set; }
        public FillInfo FillInfo { get; set; } = new FillInfo();
        public LineInfo LineInfo { get; set; } = new LineInfo();
        public ImageEffectInfo ImageEffectInfo { get; set; } = new ImageEffectInfo();
        public MirrorInfo MirrorInfo { get; set; } = new MirrorInfo();
        public PaddingInfo PaddingInfo { get; set; } = new PaddingInfo();
        public HyperlinkInfo HyperlinkInfo { get; set; }
        public SvgInfo SvgInfo { get; set; }
        public string BinaryData { get; set; }
        // The text's box as fractions of the shape's box (MRectF.Empty: the whole shape)
        public MRectF textArea;
        // The text's own turn (degrees)
        public float txtRot;
        public bool mathSkip;
    }
}
