namespace EltaTix
{
    /// <summary>
    /// The corner a panel is resized from.
    /// </summary>
    public enum ScaleDirection
    {
        none,
        LeftAndBottom,
        RightAndBottom,
        RightAndTop,
        LeftAndTop,
    }
}
