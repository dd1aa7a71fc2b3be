namespace PriviZo.PPTParse
{
    /// <summary>
    /// A picture.
    /// </summary>
    public class LOSlideImageData : LOSlideItemData, IGraphicInfo, IHyperlinker
    {
        public string imagePath;
        // False when the picture could not be read
        public bool IsValid;
        // True when the picture is the preview of an embedded object
        public bool isOleThumb;
        public FillInfo FillInfo { get; set; } = new FillInfo();
        public LineInfo LineInfo { get; set; } = new LineInfo();
        public ImageEffectInfo ImageEffectInfo { get; set; } = new ImageEffectInfo();
        public MirrorInfo MirrorInfo { get; set; } = new MirrorInfo();
        public PaddingInfo PaddingInfo { get; set; } = new PaddingInfo();
        public HyperlinkInfo HyperlinkInfo { get; set; }
    }
}
