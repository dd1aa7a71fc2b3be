using UnityEngine;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// 模糊效果: blurs a frame in place through its shader's material.
    /// </summary>
    public class VBlurOptimized : MonoBehaviour
    {
        public Shader blurShader;
        private Material _material;

        public void OnEffect(RenderTexture source)
        {
            if (blurShader == null)
            {
                return;
            }
            if (_material == null)
            {
                _material = new Material(blurShader);
            }
            RenderTexture blurred = RenderTexture.GetTemporary(source.width, source.height);
            Graphics.Blit(source, blurred, _material);
            Graphics.Blit(blurred, source);
            RenderTexture.ReleaseTemporary(blurred);
        }
    }
}
