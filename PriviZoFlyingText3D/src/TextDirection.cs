namespace PriviZo.FlyingText3D
{
    public enum TextDirection
    {
        Horizontal,
        Vertical,
        Accumulation,
        Rotate90,
        Rotate270,
        RightLeft,
        LeftToRight = Horizontal,
        TopToBottom = Vertical,
        Vertical_UpToDown = Vertical,
        TopToTop = Vertical,
        LeftToLeft = RightLeft,
        Vertical270 = Rotate270,
        LeftToRight270 = Rotate270,
        EastAsianVertical = Rotate90,
        RightToLeft90 = Rotate90,
        WordArtVertical = Accumulation,
        RightToLeft270 = Accumulation,
        文本3D = Horizontal
    }
}
