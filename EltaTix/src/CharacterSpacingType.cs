namespace EltaTix
{
    /// <summary>
    /// The kerning presets, in the order of the toolbar's kerning list.
    /// </summary>
    public enum CharacterSpacingType
    {
        veryTight,
        tight,
        normal,
        expanded,
        veryExpanded
    }
}
