namespace PriviZo.ActionComponent
{
    /// <summary>
    /// The font effects an action can put on a text: bold, italic or another font.
    /// </summary>
    public enum TextEffectStyle
    {
        Font_Bold,
        Font_Italic,
        Font_FontFamilyName
    }
}
