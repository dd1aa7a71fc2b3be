namespace _3DPPT_IMAGE
{
    /// <summary>
    /// The group a photo wall style is listed under in the style dialog.
    /// </summary>
    public enum PhotoItemParentType
    {
        order,
        contrast,
        ps_order,
    }
}
