namespace PriviZo.Snapshot{
    using UnityEngine;

    /// <summary>
    /// RenderTexture pool item
    /// </summary>
    internal class RenderTexturePoolEnity
    {
        /// <summary>
        /// Get or set RenderTexture
        /// </summary>
        public RenderTexture Texture
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set RenderTexture width
        /// </summary>
        public int Width
        {
            // Stored separately from the texture, and this value is what pool lookups compare.
            get;
            set;
        }

        /// <summary>
        /// Get or set RenderTexture Height
        /// </summary>
        public int Htight
        {
            get;
            set;
        }
    }
}
