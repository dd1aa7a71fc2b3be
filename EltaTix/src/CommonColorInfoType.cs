namespace EltaTix
{
    /// <summary>
    /// What the color panel chose: no fill, a color from the image palette, or a gradient.
    /// </summary>
    public enum CommonColorInfoType
    {
        noFill,
        image,
        gradient
    }
}
