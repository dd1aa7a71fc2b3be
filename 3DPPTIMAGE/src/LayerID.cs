namespace _3DPPT_IMAGE
{
    /// <summary>
    /// Layers the image items put their objects on.
    /// </summary>
    public static class LayerID
    {
        /// <summary>
        /// The photo frames' layer, the first user layer.
        /// </summary>
        public const int LayerFrameRoot = 8;
    }
}
