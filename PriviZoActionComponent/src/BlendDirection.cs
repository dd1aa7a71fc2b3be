namespace PriviZo.ActionComponent
{
    /// <summary>
    /// Which way the swing-text effect bends the text.
    /// </summary>
    public enum BlendDirection
    {
        Normal,
        Opposite,
        InnerOutside,
        OuterInside,
        ForwardAxis,
        AntiForwardAxis,
        UpAxis,
        AntiUpAxis,
    }
}
