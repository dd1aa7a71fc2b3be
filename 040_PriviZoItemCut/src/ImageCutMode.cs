namespace PriviZo.ItemCut
{
    /// <summary>
    /// How a picture is cropped: freely, to a shape's outline, or in a proportion.
    /// </summary>
    public enum ImageCutMode
    {
        Free = 0,
        ByShape,
        InProportion,
    }
}
