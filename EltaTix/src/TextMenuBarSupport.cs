/*
 * Names the features a text menu bar can offer, from font and style toggles through alignment,
 * list marks, spacing and indent to word art and background.
 */
namespace EltaTix
{
    /// <summary>
    /// 文本菜单栏支持的功能
    /// </summary>
    public enum TextMenuBarSupport
    {
        /// <summary>
        /// Unknow is zero, so an unset value reads as Unknow.
        /// </summary>
        Unknow,
        Font,
        size,
        Direction,
        Bold,
        Italic,
        Underline,
        Shadow,
        Strike,
        Kerning,
        Case,
        Color,
        ClearStyle,
        LeftAlign,
        CenterAlign,
        RightAlign,
        BlockAlign,
        StretchAlign,
        ItemMark,
        ItemIdentifier,
        LineSpacing,
        DecreaseIndent,
        IncreaseIndent,
        WordArt,
        Background,
    }
}
