namespace PriviZo.FlyingText3D
{
    public enum RichTextTagType
    {
        BOLD,
        ITALIC,
        COLOR,
        Unknown,
        FontSize,
        FontFamilyName,
        Underline,
        Strike,
        Margin,
        Shadow,
        Superscript,
        Subscript,
        Depth,
        Wordart,
        Direction,
        ChangeCaseValue,
        Bold = BOLD,
        Italic = ITALIC,
        FontColor = COLOR,
        Size = FontSize,
        FontName = FontFamilyName
    }
}
