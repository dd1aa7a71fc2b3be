namespace EltaTix
{
    /// <summary>
    /// The case changes, in the order of the toolbar's case list.
    /// </summary>
    public enum RichTextChangeCaseType
    {
        UpperFirstLetter,
        LowerAllLetter,
        UpperAllLetter,
        UpperFirstLetterPerWord,
        UpperLowerConvert
    }
}
