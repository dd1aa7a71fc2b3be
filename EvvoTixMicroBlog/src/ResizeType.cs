namespace EvvoTix.MicroBlog
{
    /// <summary>
    /// The edge or corner a resize handle of a panel drags.
    /// </summary>
    public enum ResizeType
    {
        SingleXRight,
        SingleXLeft,
        SingleYUp,
        SingleYDown,
        DoubleUperLeft,
        DoubleDownRight,
        DoubleUperRight,
        DoubleDownLeft,
    }
}
