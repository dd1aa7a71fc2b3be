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
        None,

        // The names the editor's cut menus use for the same modes.
        Normal = Free,
        自由变形 = Free,
        Shape = ByShape,
        CutShape = ByShape,
        Scale = InProportion,
        AspectRatio = InProportion,
        ImageSizeToOriginal = InProportion,
    }
}
