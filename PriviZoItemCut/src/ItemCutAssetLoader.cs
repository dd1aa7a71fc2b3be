using UnityEngine;

namespace PriviZo.ItemCut
{
    /// <summary>
    /// The stencil materials of the crop: the mask shape writes the picture's stencil value, and
    /// the picture is drawn only where it matches.
    /// </summary>
    public static class ItemCutAssetLoader
    {
        private static Material _stencilObjectMat;
        private static Shader _stencilMaskShader;

        public static Material StencilObjectMat
        {
            get { return _stencilObjectMat ?? (_stencilObjectMat = new Material(Shader.Find("Custom/StencilObject"))); }
        }

        public static Shader StencilMaskShader
        {
            get { return _stencilMaskShader ?? (_stencilMaskShader = Shader.Find("Custom/StencilMask")); }
        }
    }
}
