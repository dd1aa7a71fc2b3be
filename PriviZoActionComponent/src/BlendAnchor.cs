namespace PriviZo.ActionComponent
{
    /// <summary>
    /// The point the swing-text effect bends the text about.
    /// </summary>
    public enum BlendAnchor
    {
        Automatic,
        AutomaticReverse,
        LeftAnchor,
        CenterAnchor,
        RightAnchor,
        Center = CenterAnchor,
    }
}
