using UnityEngine;
using UnityEngine.UI;

namespace GifPlugin.FreeImage
{
    /// <summary>
    /// Shows the frame texture on a RawImage, a MeshRenderer's material, or both; either may be
    /// left null.
    /// </summary>
    public class UniGifRenderer
    {
        public RawImage RImage;

        public MeshRenderer MRenderer;

        public void Render(Texture2D texture)
        {
            if (RImage != null)
            {
                RImage.texture = texture;
            }
            if (MRenderer != null)
            {
                MRenderer.material.mainTexture = texture;
            }
        }
    }
}
